/*
 * Exposes a read-only indexed list of switcher panes with a ListChanged event.
 */
using Components.UI.Services.Interfaces.Entities;
using System;

namespace Components.UI.Services.Interfaces.Services
{
	public interface ISwitcherPanesCollection
	{
		int Count { get; }
		ISwitcherPane this[int index] { get; }

		event EventHandler ListChanged;
	}
}
