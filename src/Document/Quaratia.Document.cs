/*
 * Declares the document model's shared vocabulary, with no behavior: an interface through which a
 * container exposes its widgets, and enums for events, line styles and endings, image formats,
 * alignment, link targets, package kinds, master modes and tree map nodes. The second namespace
 * adds widget enums for scrollbars, connection points and shape types.
 */
namespace Quaratia.Document {
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	
	#pragma warning disable 0169 // "never used" warning
	
	
	/// <summary>
	///Document.axs Definitions
	///</summary>
	public interface IRPWidgetContainer {
		
		/// <summary>
		/// Only a getter is declared, so callers can enumerate the widgets but cannot replace the
		/// sequence through this interface.
		/// </summary>
		System.Collections.Generic.IEnumerable<RPWidget> Widgets {
			get;
		}
	}
	/// <summary>
	///RP-RPEventType Definitions
	///</summary>
	public enum RPEventType {
		Other = 0,
		OnClick = 1,
		OnMouseOver = 2,
		OnMouseOut = 3,
		/// <remarks>
		/// OnLoad in scripter
		/// </remarks>
		OnPageLoad = 4,
		OnChange = 5,
		OnKeyUp = 6,
		Raised = 7,
	}
	/// <summary>
	///RP-LinePattern Definitions
	///</summary>
	public enum RPLinePattern {
		/// <summary>
		/// Numbering starts at 1, so default(RPLinePattern) is 0, which matches no named member.
		/// </summary>
		Solid = 1,
		LongDash = 2,
		MediumDash = 3,
		ShortDash = 4,
		DashDot = 5,
		DashDotDot = 6,
		LongDashShortDash = 7,
		Dot = 8,
		None = 9,
	}
	/// <summary>
	///RP-LineEnding Definitions
	///</summary>
	public enum RPLineEnding : short {
		/// <summary>
		/// Stored as short and numbered from 1, so an uninitialized field holds 0, not None.
		/// </summary>
		None = 1,
		ReverseCrow = 2,
		FilledTriangle = 3,
		SkinnyTriangle = 4,
		Diamond = 5,
	}
	/// <summary>
	///RP-ImageFormat Definitions
	///</summary>
	public enum RPImageFormat {
		/// <summary>
		/// The values skip numbers, so casting 1, 2, 4 or 6 gives an unnamed value.
		/// </summary>
		Bmp = 0,
		Gif = 3,
		Jpeg = 5,
		Png = 7,
	}
	/// <summary>
	///RP-StringAlignment Definitions
	///</summary>
	public enum RPStringAlignment {
		Near = 0,
		Center = 1,
		Far = 2,
		None = 3,
	}
	/// <summary>
	///RP-WebTargetType Definitions
	///</summary>
	public enum RPTargetType {
		WebUrl = 0,
		Page = 1,
		ReloadPage = 2,
		BackUrl = 3,
	}
	public enum RPPackageType {
		Page = 0,
		Master = 1,
	}
	public enum RPMasterMode {
		Normal = 0,
		Background = 1,
		CustomWidget = 2,
	}
	/// <summary>
	///RP-TreeMapNodeType Definitions
	///</summary>
	public enum RPTreeMapNodeType {
		Folder = 0,
		PackageHandle = 1,
		None = 2,
	}
}

namespace Quaratia.Document.Widgets {
	
	public enum RPScrollbars {
		Hidden = 0,
		Auto = 1,
		Both = 2,
	}
	public enum RPShapeConnectionPoint {
		Left = 0,
		Right = 1,
		Top = 2,
		Bottom = 3,
		/// <summary>
		/// None is last at 4 rather than 0, so a default value reads as Left.
		/// </summary>
		None = 4,
	}
	public enum RPShapeType {
		Rectangle = 0,
		RoundedRectangle = 1,
		BeveledRectangle = 2,
		Diamond = 3,
		File = 4,
		Bracket = 5,
		Semicircle = 6,
		Triangle = 7,
		Trapezoid = 8,
		Ellipse = 9,
		Hexagon = 10,
		Parallelogram = 11,
		Actor = 12,
		Database = 13,
		RoundedTop = 14,
		RoundedBottom = 15,
		RoundedLeft = 16,
		RoundedRight = 17,
		TabLeft = 18,
		TabRight = 19,
		TabBottomLeft = 20,
		TabBottomRight = 21,
		Placeholder = 22,
		TriangleUp = 23,
		TriangleRight = 24,
		TriangleDown = 25,
		TriangleLeft = 26,
	}
}
