/*
 * Base class for ribbon actions. It keeps an id and gives every callback a do-nothing default that
 * subclasses override as needed.
 */
using System;
using System.Drawing;

namespace evdeza.company.outlook.addin.actions
{

public abstract class BaseAction
{

	/// <summary>
	/// Stays empty when the parameterless constructor is used; ID only reads it.
	/// </summary>
	protected string _id = string.Empty;
	
	public BaseAction() { }
	public BaseAction(string id) : this()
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
	
	public virtual void OnAction(IRibbonControl control) { }
	
	public virtual void OnAction(IRibbonControl control, bool pressed) { }

    public virtual void OnAction(IRibbonControl control, String selectedId) { }

    public virtual void OnAction(IRibbonControl control, String selectedId, int selectedIndex) { }

	public virtual Bitmap GetImage(IRibbonControl control)
	{
		return null;
	}
	
	public virtual Bitmap GetItemImage(IRibbonControl control, int index)
	{
		return null;
	}
	
	/// <summary>
	/// Unless overridden, an action reports itself disabled and unpressed, and its image and
	/// selection callbacks return null.
	/// </summary>
	public virtual Boolean Enabled(IRibbonControl control)
	{
		return false;
	}
	
	public virtual Boolean Pressed(IRibbonControl control)
	{
		return false;
	}
	
    public virtual String GetSelectedItemID(IRibbonControl control)
    {
        return null;
    }

    public virtual void OnItemSend(object Item, ref bool Cancel)
    {
    }

}

}
