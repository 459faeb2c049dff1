/*
 * UI feedback helpers for WinForms controls: a temporary colour flash that a one-shot timer
 * undoes, and a blocking side-to-side shake. Color.Empty means "leave this colour alone", both for
 * the flash colours and for the restore colours.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

internal static class ControlEffects
{
	/// <summary>
	/// Holds what the timer callback needs to undo one flash; each flash gets its own instance, so
	/// overlapping flashes each restore their own colours.
	/// </summary>
	private class ColorRestoreState
	{
		public Color restoreBackColor;
		public Control targetControl;
		public Color restoreForeColor;
		public ColorRestoreState()
		{
		}
		public void OnFlashTimerTick(object sender, EventArgs e)
		{
			// If the control was disposed during the wait, the colours are not touched, but the
			// timer is still stopped and disposed below.
			if (!this.targetControl.IsDisposed)
			{
				if (this.restoreBackColor != Color.Empty)
				{
					this.targetControl.BackColor = this.restoreBackColor;
				}
				if (this.restoreForeColor != Color.Empty)
				{
					this.targetControl.ForeColor = this.restoreForeColor;
				}
			}
			Timer timer = sender as Timer;
			if (timer != null)
			{
				timer.Stop();
				timer.Dispose();
			}
		}
	}

	internal static void FlashControlColors(Control control, Color flashBackColor, Color flashForeColor, Color restoreBackColor, Color restoreForeColor, int duration)
	{
		if (control == null)
		{
			throw new ArgumentNullException("control");
		}
		// With a duration of zero or less no timer is made, so the flash colours stay on the
		// control.
		if (duration > 0)
		{
			Timer timer = new Timer();
			timer.Interval = duration;
			ControlEffects.ColorRestoreState state = new ControlEffects.ColorRestoreState();
			state.targetControl = control;
			state.restoreBackColor = restoreBackColor;
			state.restoreForeColor = restoreForeColor;
			timer.Tick += new EventHandler(state.OnFlashTimerTick);
			timer.Start();
		}
		if (flashBackColor != Color.Empty)
		{
			control.BackColor = flashBackColor;
		}
		if (flashForeColor != Color.Empty)
		{
			control.ForeColor = flashForeColor;
		}
		control.Refresh();
	}

	internal static void ShakeControl(Control control, int offsetX, int offsetY, int count, int delay)
	{
		if (control == null)
		{
			throw new ArgumentNullException("control");
		}
		count = Math.Abs(count);
		delay = Math.Abs(delay);
		Point location = control.Location;
		int doubleX = offsetX * 2;
		int doubleY = offsetY * 2;
		for (int i = 0; i < count; i++)
		{
			Point p = location;
			// Even i shifts by (-offsetX, -offsetY) and odd i by (+offsetX, +offsetY); with
			// offsetX 5 the x shift alternates -5, +5. This runs on the caller's thread and blocks
			// it for about count × delay milliseconds.
			p.Offset(i % 2 * doubleX - offsetX, i % 2 * doubleY - offsetY);
			control.Location = p;
			Thread.Sleep(delay);
		}
		control.Location = location;
	}
}
