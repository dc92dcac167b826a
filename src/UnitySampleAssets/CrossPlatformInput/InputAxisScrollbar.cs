/*
 * Turns a UI Scrollbar into a virtual input axis, sending its position to
 * CrossPlatformInputManager under the axis name every time the value changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnitySampleAssets.CrossPlatformInput
{
    [RequireComponent( typeof( Scrollbar ) )]
	public class InputAxisScrollbar : Scrollbar
	{
	    public string axis;

		protected override void OnEnable()
		{
		    base.OnEnable();
		    // Removing the listener before adding it stops a re-enable from registering
		    // HandleInput twice.
		    onValueChanged.RemoveListener(HandleInput);
		    onValueChanged.AddListener(HandleInput);
		}

		private void HandleInput(float arg0)
		{
		    // This reads the scrollbar's value (0 to 1) rather than arg0 and maps it to -1 to 1;
		    // for example, 0.75 becomes 0.5.
		    CrossPlatformInputManager.SetAxis(axis, (value*2) - 1);
		}
	}
}
