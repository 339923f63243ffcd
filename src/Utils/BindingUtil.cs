using System;
using System.Reflection;

namespace evdeza.company.outlook.addin.Utils
{
	/// <summary>
	/// Utilities for COM interface
	/// </summary>
	public class BindingUtil
	{
		#region GetProperty
		/// <summary>
		/// Property Getter for the bind COM object
		/// </summary>
		/// <param name="binder">COM Object</param>
		/// <param name="property">Property</param>
		/// <param name="args">Arguments</param>
		/// <returns>Property</returns>
		public static object GetProperty(object binder, string property, params object[] args)
		{
			if (binder == null)
				return null;
			if (property == null || string.Empty == property)
				return null;

			return binder.GetType().InvokeMember(property,
												 BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly
												 | BindingFlags.Public | BindingFlags.NonPublic
												 | BindingFlags.GetProperty | BindingFlags.Instance, null, binder,
												 args);
		}

		/// <summary>
		/// Property Getter for the bind COM object
		/// </summary>
		/// <param name="binder">COM Object</param>
		/// <param name="property">Property</param>
		/// <returns>Property</returns>
		public static object GetProperty(object binder, string property)
		{
			return GetProperty(binder, property, null);
		}

		/// <summary>
		/// Property Getter for the bind COM object
		/// </summary>
		/// <param name="binder">COM Object</param>
		/// <param name="property">Property</param>
		/// <param name="arg1">Arguments</param>
		/// <returns>Property</returns>
		public static object GetProperty(object binder, string property, object arg1)
		{
			return GetProperty(binder, property, new object[] { arg1 });
		}

		#endregion

		#region PutProperty

		/// <summary>
		/// Property Setter for the bind COM object
		/// </summary>
		/// <param name="binder">COM Object</param>
		/// <param name="property">Property</param>
		/// <param name="args">Arguments</param>
		public static void PutProperty(object binder, string property, params object[] args)
		{
			if (binder == null) return;
			if (property == null || string.Empty == property)
				return;

			binder.GetType().InvokeMember(property,
										  BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly
										  | BindingFlags.Public | BindingFlags.NonPublic
										  | BindingFlags.SetProperty | BindingFlags.Instance, null, binder, args);
		}

		/// <summary>
		/// Property Setter for the bind COM object
		/// </summary>
		/// <param name="binder">COM Object</param>
		/// <param name="property">Property</param>
		/// <param name="arg1">Arguments</param>
		public static void PutProperty(object binder, string property, object arg1)
		{
			PutProperty(binder, property, new object[] { arg1 });
		}

		#endregion

		#region InvokeMethod

		/// <summary>
		/// Method Invoker for the bind COM Object
		/// </summary>
		/// <param name="binder">COM Object</param>
		/// <param name="property">Name of the method</param>
		/// <param name="args">Arguments</param>
		/// <returns></returns>
		public static object InvokeMethod(object binder, string property, params object[] args)
		{
			if (binder == null)
				return null;
			if (property == null || string.Empty == property)
				return null;
			return binder.GetType().InvokeMember(property,
												 BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly
												 | BindingFlags.Public | BindingFlags.NonPublic
												 | BindingFlags.InvokeMethod | BindingFlags.Instance, null, binder,
												 args);
		}

		/// <summary>
		/// Method Invoker for the bind COM Object
		/// </summary>
		/// <param name="binder">COM Object</param>
		/// <param name="property">Name of the method</param>
		/// <returns></returns>
		public static object InvokeMethod(object binder, string property)
		{
			return InvokeMethod(binder, property, new object[] { });
		}

		/// <summary>
		/// Method Invoker for the bind COM Object
		/// </summary>
		/// <param name="binder">COM Object</param>
		/// <param name="property">Name of the method</param>
		/// <param name="arg1">Arguments</param>
		/// <returns></returns>
		public static object InvokeMethod(object binder, string property, object arg1)
		{
			return InvokeMethod(binder, property, new object[] { arg1 });
		}

		/// <summary>
		/// Method Invoker for the bind COM Object
		/// </summary>
		/// <param name="binder">COM Object</param>
		/// <param name="property">Name of the method</param>
		/// <param name="arg1">Arguments</param>
		/// <param name="arg2">Arguments</param>
		/// <returns></returns>
		public static object InvokeMethod(object binder, string property, object arg1, object arg2)
		{
			return InvokeMethod(binder, property, new object[] { arg1, arg2 });
		}

		/// <summary>
		/// Method Invoker for the bind COM Object
		/// </summary>
		/// <param name="binder">COM Object</param>
		/// <param name="property">Name of the method</param>
		/// <param name="arg1">Arguments</param>
		/// <param name="arg2">Arguments</param>
		/// <param name="arg3">Arguments</param>
		/// <returns></returns>
		public static object InvokeMethod(object binder, string property, object arg1, object arg2, object arg3)
		{
			return InvokeMethod(binder, property, new object[] { arg1, arg2, arg3 });
		}

		/// <summary>
		/// Method Invoker for the bind COM Object
		/// </summary>
		/// <param name="binder">COM Object</param>
		/// <param name="property">Name of the method</param>
		/// <param name="arg1">Arguments</param>
		/// <param name="arg2">Arguments</param>
		/// <param name="arg3">Arguments</param>
		/// <param name="arg4">Arguments</param>
		/// <returns></returns>
		public static object InvokeMethod(object binder, string property, object arg1, object arg2, object arg3, object arg4)
		{
			return InvokeMethod(binder, property, new object[] { arg1, arg2, arg3, arg4 });
		}
		#endregion

	}
}
