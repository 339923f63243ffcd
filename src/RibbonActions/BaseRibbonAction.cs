/*
 * Base for ribbon control handlers identified by an ID string; every callback has a default that
 * does nothing or returns null or false, so a subclass overrides only the callbacks its control
 * needs.
 */
using System.Drawing;

namespace evdeza.company.outlook.addin.RibbonActions
{
    public abstract class BaseRibbonAction
    {
        /// <summary>
        /// Stays empty unless the id constructor sets it; it is protected, so subclasses may also
        /// assign it.
        /// </summary>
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

        /// <summary>
        /// These overloads differ only in their arguments: none extra, a pressed state, a selected
        /// id, or a selected id with its index.
        /// </summary>
        public virtual void OnAction(IRibbonControl control)
        {

        }

        public virtual void OnAction(IRibbonControl control, bool pressed)
        {

        }

        public virtual void OnAction(IRibbonControl control, string selectedId)
        {

        }

        public virtual void OnAction(IRibbonControl control, string selectedId, int selectedIndex)
        {

        }

        public virtual string GetLabel(IRibbonControl control)
        {
            return null;
        }

        public virtual Bitmap GetImage(IRibbonControl control)
        {
            return null;
        }

        public virtual Bitmap GetItemImage(IRibbonControl control, int index)
        {
            return null;
        }

        public virtual bool Enabled(IRibbonControl control)
        {
            // Defaults to false, so a handler that does not override this reports its control as
            // disabled.
            return false;
        }

        public virtual bool Pressed(IRibbonControl control)
        {
            return false;
        }

        public virtual string GetSelectedItemID(IRibbonControl control)
        {
            return null;
        }

        /// <summary>
        /// Cancel is passed by reference so an override can set it; this default leaves it
        /// unchanged.
        /// </summary>
        public virtual void OnItemSend(object Item, bool forceDefaultEncrypt, ref bool Cancel)
        {

        }
    }
}
