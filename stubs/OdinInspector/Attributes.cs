// Stand-in for the Odin inspector's attributes (Sirenix.OdinInspector), which no registry serves.
// They only shape how the editor's inspector shows a member; outside the editor they do nothing,
// so each is a plain attribute keeping the arguments the client passes.
using System;

namespace Sirenix.OdinInspector
{
	/// <summary>
	/// Shows the member on the named tab of the named tab group.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class TabGroupAttribute : Attribute
	{
		public string GroupId;
		public string TabName;

		public TabGroupAttribute(string group, string tab)
		{
			GroupId = group;
			TabName = tab;
		}
	}

	/// <summary>
	/// Shows the member side by side with the others of the same group.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class HorizontalGroupAttribute : Attribute
	{
		public string GroupId;

		public HorizontalGroupAttribute(string group)
		{
			GroupId = group;
		}
	}

	/// <summary>
	/// Shows the member only while the named member is true.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class ShowIfAttribute : Attribute
	{
		public string MemberName;
		public bool Animate;

		public ShowIfAttribute(string memberName, bool animate = true)
		{
			MemberName = memberName;
			Animate = animate;
		}
	}

	/// <summary>
	/// Hides the member while the named member is true.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class HideIfAttribute : Attribute
	{
		public string MemberName;
		public bool Animate;

		public HideIfAttribute(string memberName, bool animate = true)
		{
			MemberName = memberName;
			Animate = animate;
		}
	}

	/// <summary>
	/// Hides the member while the editor is not playing.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class HideInEditorModeAttribute : Attribute
	{
	}

	/// <summary>
	/// Shows a button in the inspector that calls the method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ButtonAttribute : Attribute
	{
	}

	/// <summary>
	/// Shows the member under the given label.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class LabelTextAttribute : Attribute
	{
		public string Text;

		public LabelTextAttribute(string text)
		{
			Text = text;
		}
	}

	/// <summary>
	/// Gives the member's label the given width.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class LabelWidthAttribute : Attribute
	{
		public float Width;

		public LabelWidthAttribute(float width)
		{
			Width = width;
		}
	}

	/// <summary>
	/// Shows the member without its label.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class HideLabelAttribute : Attribute
	{
	}

	/// <summary>
	/// Shows a member that the engine does not serialize.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class ShowInInspectorAttribute : Attribute
	{
	}

	/// <summary>
	/// Shows a title above the member.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class TitleAttribute : Attribute
	{
		public string Title;

		public TitleAttribute(string title)
		{
			Title = title;
		}
	}
}
