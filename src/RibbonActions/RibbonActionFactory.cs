/*
 * A process-wide registry routes ribbon callbacks to actions keyed by control id. RegisterAction
 * fills the table, and each callback looks up the action for the control's Id and forwards to it.
 * A null control or unknown id yields null, false or no call. OnItemSend is not keyed and passes
 * the send event to every registered action. The single instance is created the first time
 * GetInstance runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace evdeza.company.outlook.addin.RibbonActions
{

/**
 * Controler for actions handling
 */ 
public sealed class RibbonActionFactory
{
	public static RibbonActionFactory GetInstance()
	{
		return Nested._helper;
	}
	
	private Dictionary<string, BaseRibbonAction> _actions = new Dictionary<string, BaseRibbonAction>();
	
	public void RegisterAction(BaseRibbonAction action)
	{
		// A second action with an id already present is ignored, so the first registration wins.
		if (!_actions.ContainsKey(action.ID))
			_actions.Add(action.ID, action);
	}
	
	public BaseRibbonAction GetAction(IRibbonControl control)
	{
        if (control != null)
        {
            // Ids match with the dictionary's default ordinal, case-sensitive string comparison.
            if (_actions.ContainsKey(control.Id))
                return _actions[control.Id];
            else
                return null;
        }

        return null;
	}
	
	public void OnAction(IRibbonControl control)
	{
		BaseRibbonAction action = this.GetAction(control);
		if (action != null)
			action.OnAction(control);
	}
	
	public void OnAction(IRibbonControl control, bool pressed)
	{
		BaseRibbonAction action = this.GetAction(control);
		if (action != null)
			action.OnAction(control, pressed);
	}
	
    public void OnAction(IRibbonControl control, string selectedId, int selectedIndex)
    {
        BaseRibbonAction action = this.GetAction(control);
        if (action != null)
            action.OnAction(control, selectedId, selectedIndex);
    }
	
	public Bitmap GetImage(IRibbonControl control)
	{
		BaseRibbonAction action = this.GetAction(control);
		if (action != null)
			return action.GetImage(control);
		return null;
	}
	
	public Bitmap GetItemImage(IRibbonControl control, int index)
	{
		BaseRibbonAction action = this.GetAction(control);
		if (action != null)
			return action.GetItemImage(control, index);
		return null;
	}
	
	public Boolean Enabled(IRibbonControl control)
	{
		BaseRibbonAction action = this.GetAction(control);
		if (action != null)
			return action.Enabled(control);
		// An unknown control reports disabled, and Pressed below likewise reports not pressed.
		return false;
	}
	
	public Boolean Pressed(IRibbonControl control)
	{
		BaseRibbonAction action = this.GetAction(control);
		if (action != null)
			return action.Pressed(control);
		return false;
	}
	
    public String GetLabel(IRibbonControl control)
    {
        BaseRibbonAction action = this.GetAction(control);
        if (action != null)
            return action.GetLabel(control);
        return null;
    }

    public String GetSelectedItemID(IRibbonControl control)
    {
        BaseRibbonAction action = this.GetAction(control);
        if (action != null)
            return action.GetSelectedItemID(control);
        return null;
    }

    public void OnItemSend(object Item, bool forceDefaultEncrypt, ref bool Cancel)
    {
        // Every action receives the same Cancel by reference, in dictionary enumeration order. The
        // loop goes on after Cancel turns true, so a later action sees an earlier one's choice and
        // can overwrite it.
        foreach (var entry in _actions)
        {
            BaseRibbonAction action = entry.Value;
            action.OnItemSend(Item, forceDefaultEncrypt, ref Cancel);
        }
    }

    /**
	* Inner Class
	*/
	private sealed class Nested
	{
		/// <summary>
		/// The explicit static constructor keeps the type from being marked beforefieldinit, so
		/// _helper is created on first access from GetInstance rather than earlier.
		/// </summary>
		static Nested()
		{
		}
		internal static readonly RibbonActionFactory _helper = new RibbonActionFactory();
	}
}

}
