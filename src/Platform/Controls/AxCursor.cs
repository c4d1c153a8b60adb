/*
 * Defines a fixed set of shared cursor instances, each pairing a cursor type with an optional
 * embedded resource name. The static fields are built once when the class initializes, and the
 * matching properties return those same objects. Equals is not overridden, so two separately built
 * cursors with the same resource are not equal; only the shared instances compare equal by
 * reference. Cursors given only a resource name are typed Custom, and no instance changes after
 * construction.
 */
namespace Quaratia.Platform.Controls
{
	internal class AxCursor
	{
		/// <summary>
		/// Standard cursors carry only a type, and their resource name stays null.
		/// </summary>
		static readonly AxCursor _DefaultCursor = new AxCursor(AxCursorType.Default);
		static readonly AxCursor _ArrowCursor = new AxCursor(AxCursorType.Arrow);
		static readonly AxCursor _CrossCursor = new AxCursor(AxCursorType.Cross);
		static readonly AxCursor _WaitCursorCursor = new AxCursor(AxCursorType.WaitCursor);
		static readonly AxCursor _IBeamCursor = new AxCursor(AxCursorType.IBeam);
		static readonly AxCursor _HandCursor = new AxCursor(AxCursorType.Hand);
		static readonly AxCursor _SizeNWSECursor = new AxCursor(AxCursorType.SizeNWSE);
		static readonly AxCursor _SizeNSCursor = new AxCursor(AxCursorType.SizeNS);
		static readonly AxCursor _SizeNESWCursor = new AxCursor(AxCursorType.SizeNESW);
		static readonly AxCursor _SizeWECursor = new AxCursor(AxCursorType.SizeWE);
		static readonly AxCursor _SizeAllCursor = new AxCursor(AxCursorType.SizeAll);
		/// <summary>
		/// These keep a standard type but also name a resource file, so ToString shows the resource
		/// rather than the type.
		/// </summary>
		static readonly AxCursor _HSplitCursor = new AxCursor(AxCursorType.HSplit, "Axure.Client.DiagramEditing.HSplit.cur");
		static readonly AxCursor _VSplitCursor = new AxCursor(AxCursorType.VSplit, "Axure.Client.DiagramEditing.VSplit.cur");
		static readonly AxCursor _OpenHandCursor = new AxCursor(AxCursorType.OpenHand);
		
		static readonly AxCursor _AddCursor = new AxCursor(AxCursorType.Add, "Axure.Client.DiagramEditing.Add.cur");
		static readonly AxCursor _RemoveCursor = new AxCursor(AxCursorType.Remove, "Axure.Client.DiagramEditing.Remove.cur");
		/// <summary>
		/// Resource-only cursors, typed Custom through the one-argument constructor.
		/// </summary>
		static readonly AxCursor _LockCursor = new AxCursor("Axure.Client.DiagramEditing.Lock.cur");
		static readonly AxCursor _SliceCursor = new AxCursor("Axure.Client.DiagramEditing.Slice.cur");
		static readonly AxCursor _PanHandCursor = new AxCursor("Axure.Client.DiagramEditing.PanModeDefault.cur");
		static readonly AxCursor _ClosedPanHandCursor = new AxCursor("Axure.Client.DiagramEditing.PanModePanning.cur");
		
		/// <summary>
		/// Each property returns the same shared instance on every call.
		/// </summary>
		public static AxCursor Default { get { return _DefaultCursor; } }
		public static AxCursor Arrow { get { return _ArrowCursor; } }
		public static AxCursor Cross { get { return _CrossCursor; } }
		public static AxCursor WaitCursor { get { return _WaitCursorCursor; } }
		public static AxCursor IBeam { get { return _IBeamCursor; } }
		public static AxCursor Hand { get { return _HandCursor; } }
		public static AxCursor SizeNWSE { get { return _SizeNWSECursor; } }
		public static AxCursor SizeNS { get { return _SizeNSCursor; } }
		public static AxCursor SizeNESW { get { return _SizeNESWCursor; } }
		public static AxCursor SizeWE { get { return _SizeWECursor; } }
		public static AxCursor SizeAll { get { return _SizeAllCursor; } }
		public static AxCursor HSplit { get { return _HSplitCursor; } }
		public static AxCursor VSplit { get { return _VSplitCursor; } }
		public static AxCursor OpenHand { get { return _OpenHandCursor; } }
		
		public static AxCursor Add { get { return _AddCursor; } }
		public static AxCursor Remove { get { return _RemoveCursor; } }
		public static AxCursor Lock { get { return _LockCursor; } }
		public static AxCursor Slice { get { return _SliceCursor; } }
		public static AxCursor PanHand { get { return _PanHandCursor; } }
		public static AxCursor ClosedPanHand { get { return _ClosedPanHandCursor; } }
		
		
		/// <summary>
		/// Private, so code outside this class can only create cursors that name a resource.
		/// </summary>
		AxCursor(AxCursorType cursorType)
		{
			this.CursorType = cursorType;
		}
		
		/// <summary>
		/// Chains to the private constructor to set the Custom type before storing the name.
		/// </summary>
		public AxCursor(string resourceName) : this(AxCursorType.Custom)
		{
			this.CursorResourceName = resourceName;
		}
		
		public AxCursor(AxCursorType cursorType, string resourceName) : this(cursorType)
		{
			this.CursorResourceName = resourceName;
		}
		
		public AxCursorType CursorType { get; private set; }
		
		public string CursorResourceName { get; private set; }
		
		public override string ToString()
		{
			// Prefers the resource name. Lock gives "AxCursor: " followed by its resource name,
			// while Default, which has no resource, gives "AxCursor: Default".
			return GetType().Name + ": " + (CursorResourceName ?? CursorType.ToString());
		}
	}
}
