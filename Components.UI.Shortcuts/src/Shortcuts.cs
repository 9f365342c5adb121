using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using FrameWork.Communication3.CLR;

namespace Components.UI.Shortcuts
{
	/// <summary>
	/// The shortcut hub: handlers register for a shortcut name, firing the name reaches each of
	/// them, and the last state set for a name reaches its state listeners. Names are compared
	/// without regard to case.
	/// </summary>
	public class Shortcuts
	{
		private static readonly object ms_lock = new object();
		private static Shortcuts ms_shortcuts;

		private readonly Dictionary<string, ShortcutHandlerPair> _pairs = new Dictionary<string, ShortcutHandlerPair>(StringComparer.OrdinalIgnoreCase);
		private readonly List<Filter> _filters = new List<Filter>();
		private readonly SynchronizationContext _context;
		private readonly Thread _thread;
		private readonly Queue<ShortcutEventArgs> _queue = new Queue<ShortcutEventArgs>();
		private bool _queueRunning;
		private Server _server;
		private string _outputName;

		/// <summary>
		/// Raised with every shortcut sent to the macros.
		/// </summary>
		public event EventHandler<ShortcutEventArgs> RecordShortcut;
		/// <summary>
		/// Raised with every state change, after the state's own listeners.
		/// </summary>
		public event EventHandler<FeedbackEventArgs> UpdateStateWebPage;
		/// <summary>
		/// Raised after every state change, for listeners that rebuild the whole state list.
		/// </summary>
		public event EventHandler FullStateChanged;
		/// <summary>
		/// Raised when the surface's OLED displays ask to be redrawn.
		/// </summary>
		public event EventHandler SurfaceOledRequest;
		/// <summary>
		/// Raised once InitShortcuts has run.
		/// </summary>
		public event EventHandler ShortcutsInitialized;

		private Shortcuts()
		{
			_context = SynchronizationContext.Current;
			_thread = Thread.CurrentThread;
		}

		/// <summary>
		/// The one hub, made on first use; asynchronous and XML shortcuts run on the thread that
		/// made it when that thread has a synchronization context.
		/// </summary>
		public static Shortcuts GetShortcuts()
		{
			lock (ms_lock)
			{
				if (ms_shortcuts == null)
				{
					ms_shortcuts = new Shortcuts();
				}
				return ms_shortcuts;
			}
		}

		public bool IsInitialized { get; private set; }
		public string CurrentSurfaceName { get; set; }

		/// <summary>
		/// Opens the endpoint inputName of the engine's message bus, whose &lt;shortcuts&gt;
		/// messages are fired here, names the endpoint outputName that states and surface commands
		/// go to, and declares the shortcuts listed in the configuration file, a
		/// &lt;shortcut name= type= min= max= /&gt; list, when the file exists.
		/// </summary>
		public void InitShortcuts(string inputName, string outputName, string configPath)
		{
			_outputName = outputName;
			if (_server == null && !string.IsNullOrEmpty(inputName))
			{
				_server = new Server(inputName, new Receiver(this));
			}
			if (!string.IsNullOrEmpty(configPath) && System.IO.File.Exists(configPath))
			{
				foreach (var element in XDocument.Load(configPath).Descendants("shortcut"))
				{
					var name = (string)element.Attribute("name");
					if (string.IsNullOrEmpty(name))
						continue;
					var typeName = (string)element.Attribute("type");
					var type = string.IsNullOrEmpty(typeName) ? null : Type.GetType("System." + typeName, false, true) ?? Type.GetType(typeName, false, true);
					var pair = Declare(name, type);
					pair.Minimum = Convert((string)element.Attribute("min"), type);
					pair.Maximum = Convert((string)element.Attribute("max"), type);
				}
			}
			IsInitialized = true;
			var initialized = ShortcutsInitialized;
			if (initialized != null)
				initialized(this, EventArgs.Empty);
		}

		public void Shutdown()
		{
			IsInitialized = false;
			if (_server != null)
			{
				_server.Dispose();
				_server = null;
			}
			lock (_pairs)
			{
				foreach (var pair in _pairs.Values)
				{
					pair.Handlers.Clear();
					pair.StateHandlers.Clear();
				}
			}
		}

		#region registration

		private ShortcutHandlerPair GetPair(string name)
		{
			lock (_pairs)
			{
				ShortcutHandlerPair pair;
				if (!_pairs.TryGetValue(name, out pair))
				{
					_pairs[name] = pair = new ShortcutHandlerPair(name);
				}
				return pair;
			}
		}

		private ShortcutHandlerPair Declare(string name, Type type)
		{
			var pair = GetPair(name);
			pair.IsRegistered = true;
			if (type != null)
			{
				pair.Properties.ShortcutType = new ShortcutValueType(type);
			}
			return pair;
		}

		/// <summary>
		/// Declares a shortcut whose value is of the given type; values arriving as text are
		/// converted to it.
		/// </summary>
		public void AddShortcut(string name, Type valueType, Type stateType)
		{
			Declare(name, valueType ?? stateType);
		}

		/// <summary>
		/// Declares a shortcut that carries no particular value type.
		/// </summary>
		public void AddDynamicShortcut(string name)
		{
			Declare(name, null);
		}

		/// <summary>
		/// The pair of a declared shortcut or one with handlers; with registeredOnly false, also
		/// one that only holds a state. Null if there is none.
		/// </summary>
		public ShortcutHandlerPair FindShortcutHandlerPair(string name, bool registeredOnly)
		{
			if (name == null)
				return null;
			lock (_pairs)
			{
				ShortcutHandlerPair pair;
				if (_pairs.TryGetValue(name, out pair) && (pair.IsRegistered || !registeredOnly))
					return pair;
				return null;
			}
		}

		public void AttachToShortcut(string name, EventHandler<ShortcutEventArgs> handler)
		{
			var pair = GetPair(name);
			lock (pair)
			{
				pair.IsRegistered = true;
				pair.Handlers.Add(handler);
			}
		}

		public void RemoveFromShortcut(string name, EventHandler<ShortcutEventArgs> handler)
		{
			var pair = FindShortcutHandlerPair(name, false);
			if (pair == null)
				return;
			lock (pair)
			{
				pair.Handlers.Remove(handler);
			}
		}

		public void AttachToStateChange(string name, EventHandler<FeedbackEventArgs> handler)
		{
			var pair = GetPair(name);
			lock (pair)
			{
				pair.StateHandlers.Add(handler);
			}
		}

		public void RemoveFromStateChange(string name, EventHandler<FeedbackEventArgs> handler)
		{
			var pair = FindShortcutHandlerPair(name, false);
			if (pair == null)
				return;
			lock (pair)
			{
				pair.StateHandlers.Remove(handler);
			}
		}

		public void AddFilter(Filter filter)
		{
			lock (_filters)
			{
				_filters.Add(filter);
			}
		}

		#endregion

		#region firing

		public void TriggerShortcut(string name)
		{
			TriggerShortcut(name, new ShortcutEventArgs(name), ShortcutProcessing.Default, true);
		}

		public void TriggerShortcut(string name, object value)
		{
			TriggerShortcut(name, new ShortcutEventArgs(name, value), ShortcutProcessing.Default, true);
		}

		public void TriggerShortcut(string name, object value, bool isLogged)
		{
			TriggerShortcut(name, new ShortcutEventArgs(name, value), ShortcutProcessing.Default, isLogged);
		}

		/// <param name="suspendShortCutProcessing">Runs the handlers at once instead of by the shortcut's default processing.</param>
		public void TriggerShortcut(string name, ShortcutEventArgs args, bool isLogged = true, bool suspendShortCutProcessing = false)
		{
			TriggerShortcut(name, args, suspendShortCutProcessing ? ShortcutProcessing.Immediate : ShortcutProcessing.Default, isLogged && (args == null || args.IsLogged));
		}

		public void TriggerShortcut(string name, ShortcutEventArgs args, ShortcutProcessing processing)
		{
			TriggerShortcut(name, args, processing, args == null || args.IsLogged);
		}

		/// <summary>
		/// Fires name with args: the filters see it first (unless ByPass), then every handler
		/// registered for the name, in order, until one sets Handled. A logged shortcut that is
		/// not Local also reaches the macro recorder. By default processing, called off the hub's
		/// thread, it waits while they run there.
		/// </summary>
		public void TriggerShortcut(string name, ShortcutEventArgs args, ShortcutProcessing processing, bool isLogged)
		{
			args = args ?? new ShortcutEventArgs();
			args.ShortcutName = name;
			args.IsLogged = isLogged;
			var pair = FindShortcutHandlerPair(name, false);
			args.ShortcutHandlerPair = pair;
			if (processing == ShortcutProcessing.None || processing == ShortcutProcessing.Default)
			{
				processing = pair != null && pair.Properties.DefaultProcessing != ShortcutProcessing.None ? pair.Properties.DefaultProcessing : ShortcutProcessing.Immediate;
				if (processing == ShortcutProcessing.Immediate && _context != null && Thread.CurrentThread != _thread)
				{
					_context.Send(o => Dispatch(args, ShortcutProcessing.Immediate), null);
					return;
				}
			}
			if (processing == ShortcutProcessing.Asynchronous || processing == ShortcutProcessing.NonInteractiveFIFO)
			{
				if (_context != null)
				{
					_context.Post(o => Dispatch(args, processing), null);
					return;
				}
				lock (_queue)
				{
					_queue.Enqueue(args);
					if (_queueRunning)
						return;
					_queueRunning = true;
				}
				ThreadPool.QueueUserWorkItem(o => RunQueue(processing));
				return;
			}
			Dispatch(args, processing);
		}

		private void RunQueue(ShortcutProcessing processing)
		{
			while (true)
			{
				ShortcutEventArgs args;
				lock (_queue)
				{
					if (_queue.Count == 0)
					{
						_queueRunning = false;
						return;
					}
					args = _queue.Dequeue();
				}
				Dispatch(args, processing);
			}
		}

		public void TriggerShortcutNoLog(string name)
		{
			TriggerShortcut(name, new ShortcutEventArgs(name), ShortcutProcessing.Default, false);
		}

		public void TriggerShortcutNoLog(string name, object value)
		{
			TriggerShortcut(name, new ShortcutEventArgs(name, value), ShortcutProcessing.Default, false);
		}

		public void TriggerShortcutNoLog(string name, ShortcutEventArgs args)
		{
			TriggerShortcut(name, args, ShortcutProcessing.Default, false);
		}

		private void Dispatch(ShortcutEventArgs args, ShortcutProcessing processing)
		{
			var pair = FindShortcutHandlerPair(args.ShortcutName, false);
			if (pair != null && args.Value is string && pair.Properties.ShortcutType.Type != null)
			{
				args.Value = Convert((string)args.Value, pair.Properties.ShortcutType.Type) ?? args.Value;
			}

			if (processing != ShortcutProcessing.ByPass)
			{
				Filter[] filters;
				lock (_filters)
				{
					filters = _filters.ToArray();
				}
				foreach (var filter in filters)
				{
					args = filter.FilterShortcut(args);
					if (args == null || args.Handled)
						return;
				}
			}

			if (pair != null)
			{
				args.ShortcutHandlerPair = pair;
				EventHandler<ShortcutEventArgs>[] handlers;
				lock (pair)
				{
					handlers = pair.Handlers.ToArray();
				}
				foreach (var handler in handlers)
				{
					handler(pair, args);
					if (args.Handled)
						break;
				}
			}

			if (args.IsLogged && processing != ShortcutProcessing.Local && processing != ShortcutProcessing.NoAsyncNoEvent && (pair == null || pair.Properties.SupportsLogging))
			{
				var record = RecordShortcut;
				if (record != null)
					record(this, args);
			}
		}

		/// <summary>
		/// Hands a shortcut to the macro recorder without firing it; a ShortcutEventArgs value is
		/// passed on as it is.
		/// </summary>
		public void SendShortcutToMacro(string name, object value = null)
		{
			var args = value as ShortcutEventArgs;
			if (args == null)
			{
				args = new ShortcutEventArgs(name, value);
			}
			else
			{
				args.ShortcutName = name;
			}
			var record = RecordShortcut;
			if (record != null)
				record(this, args);
		}

		/// <summary>
		/// Fires each &lt;shortcut name= value= /&gt; of a &lt;shortcuts sender= islogged= &gt;
		/// block in order; entry children become named parameters. Called off the hub's thread, it
		/// waits while they run there.
		/// </summary>
		public void SendXmlDirectly(string xml)
		{
			if (_context != null && Thread.CurrentThread != _thread)
			{
				_context.Send(o => SendXmlDirectly(xml), null);
				return;
			}
			var root = XElement.Parse(xml);
			var sender = (string)root.Attribute("sender");
			var isLogged = !string.Equals((string)root.Attribute("islogged"), "false", StringComparison.OrdinalIgnoreCase);
			var shortcuts = root.Name.LocalName == "shortcut" ? new[] { root } : root.Elements("shortcut");
			foreach (var element in shortcuts)
			{
				var name = (string)element.Attribute("name");
				if (string.IsNullOrEmpty(name))
					continue;
				var args = new ShortcutEventArgs(name, (string)element.Attribute("value")) { SenderName = sender };
				foreach (var entry in element.Elements("entry"))
				{
					args.SetValue((string)entry.Attribute("key"), (string)entry.Attribute("value"));
				}
				TriggerShortcut(name, args, ShortcutProcessing.Default, isLogged);
			}
		}

		#endregion

		#region state

		public object GetState(string name)
		{
			var pair = FindShortcutHandlerPair(name, false);
			return pair == null ? null : pair.GetState();
		}

		/// <summary>
		/// Keeps value as the state of name; when it differs from the last one, or force is set,
		/// the state's listeners and then UpdateStateWebPage hear of it. Gives whether the value was
		/// taken (false when it equals the kept one).
		/// </summary>
		public bool SetState(string name, object value, string senderName = null, bool force = false)
		{
			var pair = GetPair(name);
			EventHandler<FeedbackEventArgs>[] handlers;
			lock (pair)
			{
				if (!force && !pair.IsForcedUpdate && Equals(pair.State, value))
					return false;
				pair.State = value;
				handlers = pair.StateHandlers.ToArray();
			}
			var args = new FeedbackEventArgs { ShortcutName = name, Value = value, SenderName = senderName };
			foreach (var handler in handlers)
			{
				handler(pair, args);
			}
			var web = UpdateStateWebPage;
			if (web != null)
				web(this, args);
			var full = FullStateChanged;
			if (full != null)
				full(this, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// Tells the state listeners of command that it ran with these parameters, without
		/// keeping them as its state.
		/// </summary>
		public void ReferCommandToStateListeners(string command, Dictionary<string, string> parameters)
		{
			var pair = FindShortcutHandlerPair(command, false);
			var args = new FeedbackEventArgs { ShortcutName = command, Value = parameters };
			if (pair != null)
			{
				EventHandler<FeedbackEventArgs>[] handlers;
				lock (pair)
				{
					handlers = pair.StateHandlers.ToArray();
				}
				foreach (var handler in handlers)
				{
					handler(pair, args);
				}
			}
			var web = UpdateStateWebPage;
			if (web != null)
				web(this, args);
		}

		/// <summary>
		/// Sets the state, reports it even when it is unchanged, and sends it to the output
		/// endpoint as &lt;states&gt;&lt;state name= value= /&gt;&lt;/states&gt;.
		/// </summary>
		public void SetAndSendState(string name, object value)
		{
			SetState(name, value, null, true);
			Send(new XElement("states", ShortcutsServer.StateElement(name, value)));
		}

		/// <summary>
		/// Every state held, as &lt;states&gt;&lt;state name= value= /&gt;...&lt;/states&gt;.
		/// </summary>
		public XElement GetShortcutStatesInfo()
		{
			KeyValuePair<string, object>[] states;
			lock (_pairs)
			{
				states = _pairs.Values.Select(p => new KeyValuePair<string, object>(p.Shortcut, p.GetState())).Where(s => s.Value != null).ToArray();
			}
			return new XElement("states", states.Select(s => ShortcutsServer.StateElement(s.Key, s.Value)));
		}

		#endregion

		#region surface

		/// <summary>
		/// Asks every listener to redraw the surface's OLED displays.
		/// </summary>
		public void HandleOledRequest()
		{
			var request = SurfaceOledRequest;
			if (request != null)
				request(this, EventArgs.Empty);
		}

		/// <summary>
		/// Sends a command to the control surfaces through the output endpoint; while exiting,
		/// nothing is sent.
		/// </summary>
		public void SendSurfaceCommand(XElement command, bool exiting)
		{
			if (exiting)
				return;
			Send(command);
		}

		/// <summary>
		/// Posts message to the output endpoint; nothing is sent before InitShortcuts named one.
		/// </summary>
		private void Send(XElement message)
		{
			if (string.IsNullOrEmpty(_outputName))
				return;
			using (var xml = new Xml(message.ToString()))
			{
				xml.Send(_outputName);
			}
		}

		/// <summary>
		/// Fires the shortcuts of each message that reaches the input endpoint.
		/// </summary>
		private sealed class Receiver : CommunicationsServerInterface
		{
			private readonly Shortcuts _shortcuts;

			public Receiver(Shortcuts shortcuts)
			{
				_shortcuts = shortcuts;
			}

			/// <summary>
			/// Runs on the thread that made the hub when it has a synchronization context.
			/// </summary>
			public override void ProcessXml(Xml p_msg)
			{
				var data = p_msg.GetDataString();
				if (_shortcuts._context != null)
					_shortcuts._context.Post(o => _shortcuts.SendXmlDirectly(data), null);
				else
					_shortcuts.SendXmlDirectly(data);
			}
		}

		#endregion

		private static object Convert(string text, Type type)
		{
			if (text == null || type == null || type == typeof(string))
				return text;
			try
			{
				return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, text);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
