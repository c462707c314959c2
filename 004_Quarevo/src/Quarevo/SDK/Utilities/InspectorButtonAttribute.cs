using UnityEngine;

#pragma warning disable 1591

namespace Quarevo.SDK.Utilities
{
	/// <summary>
	/// The button calls the method named by MethodName.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class InspectorButtonAttribute : PropertyAttribute
	{
		/// <summary>
		/// Not readonly, so a change here affects attributes created afterwards.
		/// </summary>
		public static float kDefaultButtonWidth = 80;

		public readonly string MethodName;

		private float _buttonWidth = kDefaultButtonWidth;
		public float ButtonWidth
		{
			get
			{
				return _buttonWidth;
			}
			set
			{
				_buttonWidth = value;
			}
		}

		/// <summary>
		/// Add a button in inspector and bind to method
		/// </summary>
		/// <param name="MethodName"> Method bind with button</param>
		public InspectorButtonAttribute(string MethodName)
		{
			this.MethodName = MethodName;
		}
	}

	/// <summary>
	/// Without AttributeUsage this can be placed on any target.
	/// </summary>
	public class InspectorLabelAttribute : PropertyAttribute
	{
		public string title;

		/// <summary>
		/// This attribute will display a label inside inspector
		/// </summary>
		/// <param name="inspectorLabel">Label that you want to display in inspector before the field</param>
		public InspectorLabelAttribute(string inspectorLabel)
		{
			title = inspectorLabel;
		}

	}
}
