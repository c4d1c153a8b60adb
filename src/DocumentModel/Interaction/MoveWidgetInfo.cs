/*
 * Holds the settings of a widget move: a point used as a location or a delta depending on the move
 * type, an easing curve and a duration. Each property setter raises InfoChanged so listeners can
 * react. The constructor assigns the fields directly and raises nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Interaction {

	internal class MoveWidgetInfo{
		private AxPointF _LocationOrDelta;
		private MoveWidgetType _MoveType;
		/// <summary>
		/// These defaults are overwritten by the constructor, which assigns every field.
		/// </summary>
		private InteractionMoveWidgetEasing _Easing = InteractionMoveWidgetEasing.EaseOutBounce;
		private float _Duration = 1000;
		[ComVisibleAttribute(true)]
		public float Duration{
			[ComVisibleAttribute(true)]
			get {return _Duration;}
			[ComVisibleAttribute(true)]
			set{
				// Raised on every assignment, even when the value is unchanged, unlike
				// LocationOrDelta and MoveType.
				_Duration = value;
				OnInfoChanged(EventArgs.Empty);
			}
		}

		[ComVisibleAttribute(true)]
		public InteractionMoveWidgetEasing Easing{
			[ComVisibleAttribute(true)]
			get {return _Easing;}
			[ComVisibleAttribute(true)]
			set{
				_Easing = value;
				OnInfoChanged(EventArgs.Empty);
			}
		}

		[ComVisibleAttribute(true)]
		public AxPointF LocationOrDelta{
			[ComVisibleAttribute(true)]
	        get { return _LocationOrDelta; }
			[ComVisibleAttribute(true)]
	        set {
				if(_LocationOrDelta != value){
					_LocationOrDelta = value;
		            OnInfoChanged(EventArgs.Empty);
				}
	        }
        }

		[ComVisibleAttribute(true)]
		public MoveWidgetType MoveType{
			[ComVisibleAttribute(true)]
	        get { return _MoveType; }
			[ComVisibleAttribute(true)]
	        set {
				if(_MoveType != value){
					_MoveType = value;
		            OnInfoChanged(EventArgs.Empty);
				}
	        }
        }

		public MoveWidgetInfo(AxPointF p, MoveWidgetType type, InteractionMoveWidgetEasing easing, float duration){
			_LocationOrDelta = p;
			_MoveType = type;
			_Easing = easing;
			_Duration = duration;
		}

		#region InfoChanged

		private EventHandler _InfoChanged;

		public event EventHandler InfoChanged{
			[ComVisibleAttribute(true)]
        	add{
				// Lock-free subscription combines the new handler with the list read earlier and
				// retries if another thread replaced the field in between, so concurrent adds are
				// not lost.
				EventHandler current = _InfoChanged;
				EventHandler previous;
				do {
					previous = current;
					EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref _InfoChanged, combined, previous);
				} while (current != previous);
        	}
			[ComVisibleAttribute(true)]
        	remove{
				EventHandler current = _InfoChanged;
				EventHandler previous;
				do {
					previous = current;
					// Uses the same compare-and-retry loop as add, but removes the handler
					// instead.
					EventHandler removed = (EventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref _InfoChanged, removed, previous);
				} while (current != previous);
        	}
    	}

		private void OnInfoChanged(EventArgs e){
			// Handlers run synchronously on the thread that changed the property.
			if (_InfoChanged!=null){
				_InfoChanged(this,e);
			}
		}

		#endregion InfoChanged

	}
}
