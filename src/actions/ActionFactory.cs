using System;
using System.Collections.Generic;
using System.Drawing;

namespace evdeza.company.outlook.addin.actions
{

/**
 * Controler for actions handling
 */ 
public sealed class ActionFactory
{
	public static ActionFactory GetInstance()
	{
		return Nested._helper;
	}
	
	private Dictionary<string, BaseAction> _actions = new Dictionary<string, BaseAction>();
	
	public void RegisterAction(BaseAction action)
	{
		if (!_actions.ContainsKey(action.ID))
			_actions.Add(action.ID, action);
	}
	
	public BaseAction GetAction(IRibbonControl control)
	{
        if (control != null)
        {
            if (_actions.ContainsKey(control.Id))
                return _actions[control.Id];
            else
                return null;
        }

        return null;
	}
	
	public void OnAction(IRibbonControl control)
	{
		BaseAction action = this.GetAction(control);
		if (action != null)
			action.OnAction(control);
	}
	
	public void OnAction(IRibbonControl control, bool pressed)
	{
		BaseAction action = this.GetAction(control);
		if (action != null)
			action.OnAction(control, pressed);
	}
	
    public void OnAction(IRibbonControl control, string selectedId, int selectedIndex)
    {
        BaseAction action = this.GetAction(control);
        if (action != null)
            action.OnAction(control, selectedId, selectedIndex);
    }
	
	public Bitmap GetImage(IRibbonControl control)
	{
		BaseAction action = this.GetAction(control);
		if (action != null)
			return action.GetImage(control);
		return null;
	}
	
	public Bitmap GetItemImage(IRibbonControl control, int index)
	{
		BaseAction action = this.GetAction(control);
		if (action != null)
			return action.GetItemImage(control, index);
		return null;
	}
	
	public Boolean Enabled(IRibbonControl control)
	{
		BaseAction action = this.GetAction(control);
		if (action != null)
			return action.Enabled(control);
		return false;
	}
	
	public Boolean Pressed(IRibbonControl control)
	{
		BaseAction action = this.GetAction(control);
		if (action != null)
			return action.Pressed(control);
		return false;
	}
	
    public String GetSelectedItemID(IRibbonControl control)
    {
        BaseAction action = this.GetAction(control);
        if (action != null)
            return action.GetSelectedItemID(control);
        return null;
    }

    public void OnItemSend(object Item, ref bool Cancel)
    {
        foreach (var entry in _actions)
        {
            BaseAction action = entry.Value;
            action.OnItemSend(Item, ref Cancel);
        }
    }

    /**
	* Inner Class
	*/
	private sealed class Nested
	{
		static Nested()
		{
		}
		internal static readonly ActionFactory _helper = new ActionFactory();
	}
}

}
