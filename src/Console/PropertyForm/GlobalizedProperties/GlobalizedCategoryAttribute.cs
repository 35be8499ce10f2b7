#region Using Directives

using System;
using System.Resources;

#endregion

namespace Quest.JobManagement.UI.Console.PropertyForm.GlobalizedProperties
{
	/// <summary>
	/// This attributes serves as an attribute-type measurement of the localized <CategoryName>.
	/// This is used by the overriding GlobalizedPropertyGrid and is linked into the category-pull-down.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
	public class GlobalizedCategoryAttribute : Attribute
	{
		/// <summary>
		/// The empty default is replaced by the constructor argument.
		/// </summary>
		private string resourceValue = "";

		/// <summary>
		/// value is the localized category key that the property grid looks up.
		/// </summary>
		public GlobalizedCategoryAttribute(string value)
		{
			resourceValue = value;
		}

		/// <summary>
		/// This is the indicating value that the downstream property-grid will
		/// use in place of it's normally non-localized <CategoryName>.
		/// </summary>
		public string Value
		{
			get {return resourceValue;}
			set {resourceValue = value;}
		}
	}
}
