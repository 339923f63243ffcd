using System.Drawing;

namespace evdeza.company.outlook.addin.RibbonActions
{
    public abstract class BaseRibbonAction
    {
        protected string _id = string.Empty;

        public BaseRibbonAction()
        {
            
        }

        public BaseRibbonAction(string id) : this()
        {
            _id = id;
        }

        public string ID
        {
            get
            {
                return _id;
            }
        }

        public virtual void OnAction(Microsoft.Office.Core.IRibbonControl control)
        {

        }

        public virtual void OnAction(Microsoft.Office.Core.IRibbonControl control, bool pressed)
        {

        }

        public virtual void OnAction(Microsoft.Office.Core.IRibbonControl control, string selectedId)
        {

        }

        public virtual void OnAction(Microsoft.Office.Core.IRibbonControl control, string selectedId, int selectedIndex)
        {

        }

        public virtual string GetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            return null;
        }

        public virtual Bitmap GetImage(Microsoft.Office.Core.IRibbonControl control)
        {
            return null;
        }

        public virtual Bitmap GetItemImage(Microsoft.Office.Core.IRibbonControl control, int index)
        {
            return null;
        }

        public virtual bool Enabled(Microsoft.Office.Core.IRibbonControl control)
        {
            return false;
        }

        public virtual bool Pressed(Microsoft.Office.Core.IRibbonControl control)
        {
            return false;
        }

        public virtual string GetSelectedItemID(Microsoft.Office.Core.IRibbonControl control)
        {
            return null;
        }

        public virtual void OnItemSend(object Item, bool forceDefaultEncrypt, ref bool Cancel)
        {

        }
    }
}
