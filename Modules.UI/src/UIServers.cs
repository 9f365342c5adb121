using System;
using System.Linq;
using System.Windows.Threading;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Shortcuts;
using FrameWork.Communication3.CLR;

namespace Modules.UI
{
	/// <summary>
	/// Receives the engine's error reports, &lt;error message="..." priority="Error"/&gt;, and shows
	/// each in the notification centre. A missing or unknown priority counts as Error.
	/// </summary>
	public class ErrorServer : CommunicationsServerInterface
	{
		private Server m_server = null;

		public ErrorServer()
		{
			m_server = new Server("UI:errors", this);
		}

		public override void ProcessXml(Xml p_msg)
		{
			try
			{
				var doc = XElement.Parse(p_msg.GetDataString());
				var errors = doc.Name == "error" ? new[] { doc } : doc.Elements("error").ToArray();
				foreach (var error in errors)
				{
					PriorityLevel priority;
					if (!Enum.TryParse((string)error.Attribute("priority"), true, out priority))
						priority = PriorityLevel.Error;
					NotificationSystem.Instance.AddMessage((string)error.Attribute("message") ?? error.Value, priority);
				}
			}
			catch (Exception)
			{
				NotificationSystem.Instance.AddMessage("Incomplete error report.");
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_server != null)
			{
				m_server.Dispose();
				m_server = null;
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Receives the engine's switcher events (hotspot triggers), sent as shortcut XML, and fires
	/// them on the window's thread. Disable drops them all; OutputOnly drops those aimed at a
	/// preview row ("_b_row"), so hotspots can only change the output.
	/// </summary>
	public class SwitcherEventsServer : CommunicationsServerInterface
	{
		private Server m_server = null;
		private readonly DispatcherObject m_owner;

		public static bool Disable { get; set; }

		public static bool OutputOnly { get; set; }

		public SwitcherEventsServer(DispatcherObject owner, string commPointName)
		{
			m_owner = owner;
			m_server = new Server(commPointName, this);
		}

		public override void ProcessXml(Xml p_msg)
		{
			if (Disable)
				return;
			XElement doc;
			try
			{
				doc = XElement.Parse(p_msg.GetDataString());
			}
			catch (Exception)
			{
				return;
			}
			if (OutputOnly)
			{
				Func<XElement, bool> toPreview = s => s.Name == "shortcut" && ((string)s.Attribute("name") ?? "").Contains("_b_row");
				if (toPreview(doc))
					return;
				doc.Elements().Where(toPreview).Remove();
			}
			var data = doc.ToString();
			m_owner.Dispatcher.BeginInvoke((Action)(() => Shortcuts.GetShortcuts().SendXmlDirectly(data)));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_server != null)
			{
				m_server.Dispose();
				m_server = null;
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Receives the audio effects engine's answers to the slot loads the switcher sends; a slot
	/// that reports an error (&lt;slot no="3" filename="..." error="..."/&gt;) is shown in the
	/// notification centre.
	/// </summary>
	public class AudioEffectsResponseServer : CommunicationsServerInterface
	{
		private Server m_server = null;

		public AudioEffectsResponseServer(string commPointName)
		{
			m_server = new Server(commPointName, this);
		}

		public override void ProcessXml(Xml p_msg)
		{
			try
			{
				var doc = XElement.Parse(p_msg.GetDataString());
				foreach (var slot in doc.DescendantsAndSelf("slot").Where(s => s.Attribute("error") != null))
					NotificationSystem.Instance.AddMessage(string.Format("Audio effect {0} ({1}) failed to load: {2}", (string)slot.Attribute("no"), (string)slot.Attribute("filename"), (string)slot.Attribute("error")), PriorityLevel.Warning);
			}
			catch (Exception)
			{
				NotificationSystem.Instance.AddMessage("Incomplete audio effects response.");
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_server != null)
			{
				m_server.Dispose();
				m_server = null;
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The UI's service point ("UI:service") for other programs: requests arrive as shortcut XML
	/// and are fired like the surface's.
	/// </summary>
	public class Fc3ServiceDelegate : CommunicationsServerInterface
	{
		private Server m_server = null;

		public Fc3ServiceDelegate()
		{
			m_server = new Server("UI:service", this);
		}

		public override void ProcessXml(Xml p_msg)
		{
			try
			{
				Shortcuts.GetShortcuts().SendXmlDirectly(p_msg.GetDataString());
			}
			catch (Exception)
			{
				NotificationSystem.Instance.AddMessage("Incomplete service request.");
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_server != null)
			{
				m_server.Dispose();
				m_server = null;
			}
			base.Dispose(disposing);
		}
	}
}
