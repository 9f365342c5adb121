/*
 * Provides a numbered joystick mode delegate named "geminijoystickmode" plus its index. Its
 * options are position, rotation, crop, focus, shuttle and the iris mode named by
 * GeminiJoystickDelegate.IRIS_PREFIX, and it has no client shortcuts.
 */
using System;

using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Services;

namespace Modules.UI
{
	public class GeminiJoystickModeDelegate : Components.UI.Shortcuts.Delegate
	{
		public const string BaseName = "geminijoystickmode";

		private int _Index = 0;
		public int Index
		{
			get { return _Index; }
			set { _Index = value; }
		}

		public string Prefix
		{
			get { return BaseName + Index; }
		}

		public string[] GeminiJoystickModeOptions
		{
			get { return new string[] { "position", "rotation", "crop", "focus", "shuttle", GeminiJoystickDelegate.IRIS_PREFIX }; }
		}

		public string[] GeminiJoystickModeShortcuts
		{
			get { return new string[] { }; }
		}

		public GeminiJoystickModeDelegate(int index) : base("geminijoystickmode" + index, "geminijoystickmode" + index + "_delegate")
		{
			Index = index;

			Init();
		}
		
		public override string[] Options
		{
			get { return GeminiJoystickModeOptions; }
		}

		public override string[] ClientShortcuts
		{
			get { return GeminiJoystickModeShortcuts; }
		}
	}
}
