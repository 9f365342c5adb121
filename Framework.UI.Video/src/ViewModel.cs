/*
 * Keeps a WPF view model and one or more protocol buffer builders in step through reflection, with
 * child view models and lists of them built to mirror nested messages. Init reads the binding
 * attributes on the model's properties, creates an Fc4Binding for each, and builds the nested
 * models and lists; SetNewData then copies builder values into the properties. In the other
 * direction, NotifyPropertyChanged calls BaseProcessProperty, which writes the changed value back
 * into the bound builder fields and sets RequiresSync; that flag climbs to the parents, and
 * SyncProto later builds each child's messages into the parent's fields. Reflection results are
 * cached per runtime type in a static table guarded by _ClassInfoLock, while builder edits run
 * under the owner's _ProtoDataLock. A shortcut prefix inherited from the parent registers named
 * shortcuts for properties that carry suffix attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Components.UI.Controls;
using Framework.UI.Commands;
using Components.UI.Config;
using Components.UI.Shortcuts;
using Google.ProtocolBuffers;

namespace Framework.UI.Video
{
	/// <summary>
	/// Subclasses declare public properties with binding attributes, and Init turns them into
	/// bindings. Every subclass needs a public constructor taking (RootViewModel, ViewModel),
	/// because nested models and list items are created through Activator.CreateInstance with the
	/// owner and this model as arguments.
	/// </summary>
	public class ViewModel : DependencyObject, INotifyPropertyChanged, IRestoresDefaults
	{
		/// <summary>
		///     ////////////////////////////////////////
		///     getters
		/// </summary>

		private string _ViewModelClass;
		/// <summary>
		/// Init binds this to a same-named data property (matched ignoring case) on any buffer type
		/// that has one. GetTypeFromViewModelClassProperty reads the same string from messages to
		/// pick the concrete model type, and BaseProcessProperty never writes it back.
		/// </summary>
		public string ViewModelClass
		{
			get { return _ViewModelClass; }
			set
			{
				// Skipping equal values avoids a notification, and so a write-back, when nothing
				// changed.
				if (value == _ViewModelClass) return;
				_ViewModelClass = value;
				NotifyPropertyChanged("ViewModelClass");
			}
		}

		/// <summary>
		/// For properties in this set, SetNewData does not overwrite scalar values when data
		/// arrives from outside; changes made on the view-model side still reach the buffers.
		/// </summary>
		private HashSet<string> _propertiesThatIgnoreExternalChanges = new HashSet<string>();
		/// <summary>
		/// Per-property default rule, filled from Fc4Default attributes in Init or from SetDefault,
		/// and read by RestoreDefault.
		/// </summary>
		private Dictionary<string, Fc4Default> _defaults = new Dictionary<string, Fc4Default>();
		/// <summary>
		/// Bindings in creation order. Most loops enumerate a ToList copy, so a binding added by a
		/// call inside a loop does not break that enumeration.
		/// </summary>
		private List<Fc4Binding> _bindings = new List<Fc4Binding>();

		/// <summary>
		/// Builders this model reads from and writes to. Bindings find their builder by exact
		/// runtime type equal to their DataType, and AddData refuses a second builder of a type
		/// already present.
		/// </summary>
		protected List<IBuilderLite> _buffers = new List<IBuilderLite>();
		/// <summary>
		/// Models that receive every property change this model processes, applied recursively
		/// through their own BaseProcessProperty.
		/// </summary>
		protected List<ViewModel> _slaves = new List<ViewModel>();
		/// <summary>
		/// Public properties of each buffer type; Init checks them for a ViewModelClass property.
		/// </summary>
		private Dictionary<Type, PropertyInfo[]> _dataPropInfos = new Dictionary<Type, PropertyInfo[]>();

		bool _RequiresSync;

		protected ViewModel _parent;
		/// <summary>
		/// Kept so that the parent's OnCollectionChanged can detach this handler once this model
		/// leaves a list.
		/// </summary>
		private EventHandler _parentShortcutsPrefixChanged;
		protected bool _isInitialized;

		/// <summary>
		/// Shared by every instance and keyed by the concrete view-model type. ConstructClassInfo
		/// creates the entry, and PropertyGet, PropertySet and Init index it directly, so it must
		/// exist first.
		/// </summary>
		private static Dictionary<Type, VmClassInfo> _ClassInfo = new Dictionary<Type, VmClassInfo>();
		private static object _ClassInfoLock = new object();

		/// <summary>
		/// While false, BaseProcessProperty does not write into buffers and
		/// ProcessCollectionChanged returns at once. The code clears it around its own property
		/// sets that come from data, so those sets do not bounce back into the builders.
		/// </summary>
		protected bool _sendDpChangesToData = true;
		/// <summary>
		/// While true, property changes are sent to macro recording as shortcuts.
		/// OnSuffixShortcutTriggered clears it so a change that came from a shortcut is not
		/// recorded again.
		/// </summary>
		protected bool _spoofDpChangesAsShortcuts = true;

		/// <summary>
		/// Maps each registered suffix to its property, so a triggered shortcut name can be turned
		/// back into a property.
		/// </summary>
		protected Dictionary<string, PropertyDescriptor> _suffixToPropertyDict = new Dictionary<string, PropertyDescriptor>();

		private object _listAddRemoveBlock = new object();

		/// <summary>
		/// ////////////////////////////////////////
		///  events
		/// </summary>
		public event EventHandler ShortcutsPrefixChanged;
		/// <summary>
		/// Raised on a thread-pool task by NotifyPropertyChanged, not on the calling thread.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raised once, at the end of the first Init.
		/// </summary>
		public event EventHandler Initialized;

		/// <summary>
		/// Raised from the finally block of SetNewData whenever it gets past its early returns,
		/// including when an exception is thrown.
		/// </summary>
		public event EventHandler NewDataSet;

		/// <summary>
		/// //////////////////////////////////////
		///  constructors
		/// </summary>
		public ViewModel(IBuilderLite data, RootViewModel owner, ViewModel parent)
		{
			// No bindings exist yet, so this SetNewData call only puts the data into the buffer
			// slot of its type and raises NewDataSet. The values reach the properties when Init
			// calls SetNewData again.
			_owner = owner;
			_parent = parent;
			_buffers.Add(data);
			_dataPropInfos[data.GetType()] = data.GetType().GetProperties();
			SetNewData(null, data);
			ConstructClassInfo();
		}
		/// <summary>
		/// Stores every builder in the given order and caches its property list; as with the
		/// single-builder constructor, the values are mapped onto properties only in Init.
		/// </summary>
		public ViewModel(IList<IBuilderLite> dataObjects, RootViewModel owner, ViewModel parent)
		{
			_owner = owner;
			_parent = parent;
			int count = dataObjects.Count;
			foreach (IBuilderLite b in dataObjects)
			{
				_buffers.Add(b);
				_dataPropInfos[b.GetType()] = b.GetType().GetProperties();
				SetNewData(null, b);
			}
			ConstructClassInfo();
		}
		/// <summary>
		/// Starts with no buffers; data arrives later through AddData, which SetFc4Binding calls on
		/// the nested models it creates.
		/// </summary>
		public ViewModel(RootViewModel owner, ViewModel parent)
		{
			ConstructClassInfo();
			_owner = owner;
			_parent = parent;
		}

		/// <summary>
		/// ////////////////////////////////////////
		///  direct data propety setters
		/// </summary>

		public void PropertySet(PropertyDescriptor pd, object obj, object value)
		{
			MethodInfo setter = null;
			// When the descriptor's component type has no property of that name, p is null and a
			// null setter is cached, so the set is then skipped without an error.
			PropertyInfo p = pd.ComponentType.GetProperty(pd.Name);
			// The cache key is the property name joined to the target's runtime type name, so the
			// same name on a view model and on a builder gets separate entries. The cache itself
			// lives under this model's class entry.
			string key = pd.Name + obj.GetType().ToString();
			// Checked once without the lock and again inside it, so only the first caller for a
			// key stores the setter.
			if (!_ClassInfo[GetType()].PropertySetters.ContainsKey(key))
			{
				lock (_ClassInfoLock)
				{
					if (!_ClassInfo[GetType()].PropertySetters.ContainsKey(key))
					_ClassInfo[GetType()].PropertySetters[key] = p != null ? p.GetSetMethod(true) : null;
				}
			}
			setter = _ClassInfo[GetType()].PropertySetters[key];
			if (setter != null)
			{
				// GetSetMethod(true) also returns non-public setters, so private setters are
				// called too.
				setter.Invoke(obj, new object[] { value });
			}
		}
		/// <summary>
		/// Same caching as PropertySet. It returns null both when the getter is missing and when
		/// the value is null, and callers cannot tell the two apart.
		/// </summary>
		public object PropertyGet(PropertyDescriptor pd, object obj)
		{
			MethodInfo getter = null;
			PropertyInfo p = pd.ComponentType.GetProperty(pd.Name);
			string key = pd.Name + obj.GetType().ToString();
			if (!_ClassInfo[GetType()].PropertyGetters.ContainsKey(key))
			{
				lock (_ClassInfoLock)
				{
					if (!_ClassInfo[GetType()].PropertyGetters.ContainsKey(key))
					_ClassInfo[GetType()].PropertyGetters[key] = p != null ? p.GetGetMethod(true) : null;
				}
			}
			getter = _ClassInfo[GetType()].PropertyGetters[key];
			if (getter != null)
			{
				return getter.Invoke(obj, new object[] { });
			}
			return null;
		}

		/// <summary>
		/// ////////////////////////////////////////
		///  init
		/// </summary>

		public virtual void Init()
		{
			// A second call does nothing; the nested-model loop below also only initializes
			// children that have not been initialized yet.
			if (_isInitialized) return;

			if (_parent != null)
			{
				// The inherited prefix does not set _HasOwnShortcutsPrefix, so this model keeps
				// following later changes in the parent.
				_ShortcutsPrefix = _parent.ShortcutsPrefix;
				if (_ShortcutsPrefix != null)
				{
					// An old value of null makes ProcessShortcutsPrefixChanged only register
					// shortcuts, with nothing to remove first.
					NotifyPropertyChanged("ShortcutsPrefix");
					ProcessShortcutsPrefixChanged(_ShortcutsPrefix, null);
				}
				// The handler copies the parent's new prefix unless this model was given its own
				// through the ShortcutsPrefix setter. It is stored so that the parent can detach
				// it later.
				_parent.ShortcutsPrefixChanged += _parentShortcutsPrefixChanged = (sender, args) =>
				{
					if (!_HasOwnShortcutsPrefix && ShortcutsPrefix != _parent.ShortcutsPrefix)
					{
						string prev = _ShortcutsPrefix;
						_ShortcutsPrefix = _parent.ShortcutsPrefix;
						NotifyPropertyChanged("ShortcutsPrefix");
						ProcessShortcutsPrefixChanged(_ShortcutsPrefix, prev);
					}
				};
			}

			// Makes sure the static class entry exists before it is indexed below.
			ConstructClassInfo();

			foreach (var p in _ClassInfo[GetType()].Properties)
			{
				Type protoDataType = null;
				// The first buffer's type is the data type used when a VmBinding attribute names
				// none.
				if (_buffers.Count() > 0)
				{
					protoDataType = _buffers[0].GetType();
				}
				bool isLocalOnly = false;
				List<Attribute> attributes = new List<Attribute>();
				// Attribute lists are cached per property name in the shared class entry, so they
				// are read under the class lock.
				lock (_ClassInfoLock)
				{
					if (!_ClassInfo[GetType()].PropertyAttributes.ContainsKey(p.Name))
					{
						_ClassInfo[GetType()].PropertyAttributes[p.Name] = p.GetCustomAttributes().ToList();
					}
					isLocalOnly = _ClassInfo[GetType()].PropertyAttributes[p.Name].Any(x => x is LocalOnly);
					attributes = _ClassInfo[GetType()].PropertyAttributes[p.Name].ToList();
				}
				foreach (var a in attributes)
				{
					// LocalOnly stops a binding from being created, but Fc4Default and
					// IgnoreExternalChanges on the same property still take effect.
					if (a is VmBinding && !isLocalOnly)
					{
						VmBinding vmBinding = (VmBinding)a;
						// With no names in the attribute, a property called Gain binds to Gain on
						// the first buffer's type. SetFc4Binding also builds any nested model or
						// list it needs at this point.
						SetFc4Binding(new Fc4Binding(p.Name, GetType(), vmBinding.DataPropertyName ?? p.Name, vmBinding.DataType ?? protoDataType));
					}
					else if (a is Fc4Default)
					{
						Fc4Default d = (Fc4Default)a;
						_defaults[p.Name] = d;
					}
					else if (a is IgnoreExternalChanges)
					{
						_propertiesThatIgnoreExternalChanges.Add(p.Name);
					}
				}
			}

			// Every buffer type that has a ViewModelClass property (matched ignoring case) gets an
			// automatic binding for it, so the chosen subclass name is saved in the data.
			for (int i = 0; i < _buffers.Count(); i++)
			{
				IBuilderLite obj = _buffers[i];
				if (obj != null && _dataPropInfos.ContainsKey(obj.GetType()))
				{
					if (_dataPropInfos[obj.GetType()].Where(p => "ViewModelClass".Equals(p.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault() != null)
					{
						SetFc4Binding(new Fc4Binding("ViewModelClass", GetType(), "ViewModelClass", obj.GetType()));
					}
				}
			}

			// Nested models built by SetFc4Binding are initialized here, depth first. Observable
			// lists are hooked up, and removing the handler before adding it keeps one
			// subscription even if two bindings share one list.
			foreach (var binding in _bindings.ToList())
			{
				if (binding.Type == Fc4Binding.BindingType.ViewModel)
				{
					object obj = PropertyGet(binding.ViewModelProperty, this);
					if (obj != null && obj is ViewModel)
					{
						if (!((ViewModel)obj)._isInitialized)
						{
							((ViewModel)obj).Init();
						}
					}
				}
				if (binding.Type == Fc4Binding.BindingType.ListOfViewModel)
				{
					IEnumerable list = PropertyGet(binding.ViewModelProperty, this) as IEnumerable;
					if (list != null)
					{
						foreach (object item in list)
						{
							if (item is ViewModel && !(item as ViewModel)._isInitialized)
							{
								(item as ViewModel).Init();
							}
						}
					}
				}
				if (binding.IsObservableCollection)
				{
					INotifyCollectionChanged l = PropertyGet(binding.ViewModelProperty, this) as INotifyCollectionChanged;
					if (l != null)
					{
						l.CollectionChanged -= OnCollectionChanged;
						l.CollectionChanged += OnCollectionChanged;
					}
				}
			}

			// This second pass, now that bindings exist, copies each buffer's values into the
			// properties. sendChanges is false, so nothing is written back.
			lock (_owner._ProtoDataLock)
			{
				foreach (var data in _buffers.ToList())
				{
					SetNewData(null, data);
				}
			}

			// The flag is set only after the data pass, so AddData calls made during Init store
			// data without pushing it twice.
			_isInitialized = true;
			if (Initialized != null) Initialized(this, EventArgs.Empty);
		}

		/// <summary>
		/// Returns false and changes nothing when a builder of the same runtime type is already
		/// held. Before Init the builder is only stored; after Init its values are pushed into the
		/// properties at once.
		/// </summary>
		public bool AddData(IBuilderLite data)
		{
			List<IBuilderLite> bs = _buffers.ToList();
			foreach (IBuilderLite b in _buffers)
			{
				if (b.GetType() == data.GetType())
				{
					return false;
				}
			}

			// The buffer list is changed under the owner's lock because SetNewData and SyncProto
			// walk it under that lock.
			lock (_owner._ProtoDataLock)
			{
				_buffers.Add(data);
			}

			_dataPropInfos[data.GetType()] = data.GetType().GetProperties();

			if (_isInitialized)
			{
				SetNewData(null, data);
			}

			return true;
		}

		protected RootViewModel _owner;
		public RootViewModel Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Returns a copy, so callers cannot change this model's buffer list through it.
		/// </summary>
		public List<IBuilderLite> GetData()
		{
			return _buffers.ToList();
		}

		public bool AddSlave(ViewModel slave)
		{
			// A slave must have this model's type or a type derived from it, so that every bound
			// property of this model exists on the slave. Nested view-models and list items are
			// paired by position, up to the shorter list.
			if (!GetType().IsAssignableFrom(slave.GetType())) return false;
			// A model is never its own slave and is never added twice, but the nested pairing
			// below still runs, so calling again re-pairs children created since.
			bool added = !_slaves.Contains(slave) && this != slave;
			if (added)
			{
				_slaves.Add(slave);
			}
			foreach (var binding in _bindings.ToList())
			{
				if (binding.Type == Fc4Binding.BindingType.ViewModel)
				{
					// Nested models under the same binding are paired, which assumes both this
					// model and the slave have already created them.
					ViewModel myobj = (ViewModel)PropertyGet(binding.ViewModelProperty, this);
					ViewModel thatobj = (ViewModel)PropertyGet(binding.ViewModelProperty, slave);
					myobj.AddSlave(thatobj);
				}
				// Applies to any property whose first generic argument is a ViewModel type, for
				// example List<ChannelVm>, regardless of the binding kind.
				if (typeof(IEnumerable).IsAssignableFrom(binding.ViewModelProperty.PropertyType) &&
					binding.ViewModelProperty.PropertyType.GetGenericArguments().Count() > 0 &&
					typeof(ViewModel).IsAssignableFrom(binding.ViewModelProperty.PropertyType.GetGenericArguments().First()))
				{
					IList mylist = PropertyGet(binding.ViewModelProperty, this) as IList;
					IList thatlist = PropertyGet(binding.ViewModelProperty, slave) as IList;
					if (mylist != null && thatlist != null)
					{
						for (int i = 0; i < mylist.Count && i < thatlist.Count; i++)
						{
							(mylist[i] as ViewModel)?.AddSlave(thatlist[i] as ViewModel);
						}
					}
				}
			}
			return added;
		}
		/// <summary>
		/// Undoes AddSlave the same way, walking nested models and lists by position. The return
		/// value reports only whether this model itself held the slave.
		/// </summary>
		public bool RemoveSlave(ViewModel slave)
		{
			bool removed = _slaves.Contains(slave);
			if (removed)
			{
				_slaves.Remove(slave);
			}
			foreach (var binding in _bindings.ToList())
			{
				// Picks nested models by the property type rather than by the binding kind, the
				// same test that RestoreDefault uses.
				if (typeof(ViewModel).IsAssignableFrom(binding.ViewModelProperty.PropertyType))
				{
					ViewModel myobj = (ViewModel)PropertyGet(binding.ViewModelProperty, this);
					ViewModel thatobj = (ViewModel)PropertyGet(binding.ViewModelProperty, slave);
					myobj.RemoveSlave(thatobj);
				}
				if (typeof(IEnumerable).IsAssignableFrom(binding.ViewModelProperty.PropertyType) &&
					binding.ViewModelProperty.PropertyType.GetGenericArguments().Count() > 0 &&
					typeof(ViewModel).IsAssignableFrom(binding.ViewModelProperty.PropertyType.GetGenericArguments().First()))
				{
					IList mylist = PropertyGet(binding.ViewModelProperty, this) as IList;
					IList thatlist = PropertyGet(binding.ViewModelProperty, slave) as IList;
					if (mylist != null && thatlist != null)
					{
						for (int i = 0; i < mylist.Count && i < thatlist.Count; i++)
						{
							(mylist[i] as ViewModel)?.RemoveSlave(thatlist[i] as ViewModel);
						}
					}
				}
			}
			return removed;
		}

		/// <summary>
		/// Setting true climbs the parent chain until it meets a model already marked. If a
		/// grandchild is set, the child and then the root become true. Setting false changes only
		/// this model.
		/// </summary>
		public bool RequiresSync
		{
			get { return _RequiresSync; }
			set
			{
				if (_RequiresSync != value)
				{
					_RequiresSync = value;
					if (_RequiresSync && _parent != null)
					{
						_parent.RequiresSync = true;
					}
				}
			}
		}

		/// <summary>
		/// Builds children before writing them into this model's buffers, so a deep change reaches
		/// the top in one call on the root.
		/// </summary>
		public void SyncProto()
		{
			if (!RequiresSync) return;

			List<ViewModel> processed = new List<ViewModel>();

			lock (_owner._ProtoDataLock)
			{
				for (int i = 0; i < _bindings.Count; i++)
				{
					Fc4Binding binding = _bindings[i];
					if (binding.Type == Fc4Binding.BindingType.ViewModel)
					{
						var data = _buffers.FirstOrDefault(b => b.GetType() == binding.DataType);
						if (data != null)
						{
							var obj = (ViewModel)PropertyGet(binding.ViewModelProperty, this);
							if (obj != null)
							{
								// A child already synced under an earlier binding of this call has
								// a cleared flag, yet the processed list still lets its messages
								// be written for this binding as well.
								if (obj.RequiresSync || processed.Contains(obj))
								{
									if (obj.RequiresSync)
									{
										obj.SyncProto();
										processed.Add(obj);
									}
									foreach (var bufferData in obj.GetData())
									{
										IMessageLite proto;
										lock (_owner._ProtoDataLock)
										{
											// Each of the child's builders is built into a
											// message, and only messages whose type fits the data
											// property are written, so a child holding several
											// buffers gives just the matching one.
											proto = bufferData.WeakBuild();
										}
										if (binding.DataProperty.PropertyType.IsAssignableFrom(proto.GetType()))
										{
											PropertySet(binding.DataProperty, data, proto);
										}
									}
								}
							}
						}
					}
					if (binding.Type == Fc4Binding.BindingType.ListOfViewModel)
					{
						lock (_owner._ProtoDataLock)
						{
							IList mlist = PropertyGet(binding.ViewModelProperty, this) as IList;
							// Model items and data items are paired by index up to the shorter
							// list. For three models and two messages, only items zero and one are
							// written.
							IList dlist = (IList)PropertyGet(binding.DataProperty, _buffers.FirstOrDefault(d => d.GetType() == binding.DataType));
							if (mlist != null && dlist != null)
							{
								for (int j = 0; j < mlist.Count && j < dlist.Count; j++)
								{
									ViewModel vm = (ViewModel)mlist[j];
									if (vm.RequiresSync || processed.Contains(vm))
									{
										if (vm.RequiresSync)
										{
											vm.SyncProto();
											processed.Add(vm);
										}
										foreach (IBuilderLite bufferData in vm.GetData())
										{
											// The element type comes from the data list's generic
											// argument, and a built message replaces item j only
											// when it fits that type.
											Type dtype = dlist.GetType().GetGenericArguments()[0];
											IMessageLite proto = bufferData.WeakBuild();
											if (dlist.GetType().GetGenericArguments()[0].IsAssignableFrom(proto.GetType()))
											{
												dlist[j] = proto;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Cleared only after every child has been handled; the setter does not clear the
			// parents.
			RequiresSync = false;
		}
		/// <summary>
		/// Returns defaultType when the message is null, has no ViewModelClass property, holds an
		/// empty string, or names a type that Type.GetType cannot find.
		/// </summary>
		private Type GetTypeFromViewModelClassProperty(IMessageLite msg, Type defaultType)
		{
			if (msg == null)
			{
				return defaultType;
			}
			Type type = defaultType;
			var vcp = msg.GetType().GetProperty("ViewModelClass");
			if (vcp != null)
			{
				// Reads the ViewModelClass value through the property's getter, invoked on the
				// message.
				string vmc = System.Delegate.CreateDelegate(typeof(Func<>).MakeGenericType(vcp.PropertyType), msg, vcp.GetGetMethod()).Method.Invoke(msg, new object[0]) as string;
				if (!string.IsNullOrEmpty(vmc))
				{
					Type vmcType = Type.GetType(vmc);
					if (vmcType != null)
					{
						type = vmcType;
					}
				}
			}
			return type;
		}

		/// <summary>
		/// Builds the view-model side of a new binding from each buffer of its data type, then
		/// records the binding. The binding is added only at the end, so property sets made while
		/// building are not matched by the write-back loops.
		/// </summary>
		private void SetFc4Binding(Fc4Binding binding)
		{
			List<IBuilderLite> bufferCopyList = _buffers.ToList();
			PropertyDescriptor vmProp = binding.ViewModelProperty;
			PropertyDescriptor dataProp = binding.DataProperty;

			if (binding.Type == Fc4Binding.BindingType.ViewModel)
			{
				foreach (IBuilderLite piece in bufferCopyList)
				{
					if (piece.GetType() == binding.DataType)
					{
						// create VM if null
						if (PropertyGet(binding.ViewModelProperty, this) == null)
						{
							// The nested model's type comes from the message's ViewModelClass when
							// it names a loadable type, and from the property's declared type
							// otherwise. Writes are switched off while it is set, so the new model
							// is not pushed into the data.
							Type type = GetTypeFromViewModelClassProperty(PropertyGet(binding.DataProperty, piece) as IMessageLite, binding.ViewModelProperty.PropertyType);
							_sendDpChangesToData = false;
							PropertySet(binding.ViewModelProperty, this, Activator.CreateInstance(type, _owner, this));
							_sendDpChangesToData = true;
						}
						// The nested model gets a builder of its sub-message. AddData refuses a
						// second builder of the same type, so an existing model keeps the one it
						// already has.
						if (PropertyGet(binding.ViewModelProperty, this) != null && 
							PropertyGet(binding.ViewModelProperty, this) is ViewModel)
						{
							(PropertyGet(binding.ViewModelProperty, this) as ViewModel)?.AddData(
								(PropertyGet(binding.DataProperty, piece) as IMessageLite)?.WeakToBuilder());
						}
					}
				}
			}
			else if (binding.Type == Fc4Binding.BindingType.ListOfViewModel)
			{
				foreach (IBuilderLite piece in bufferCopyList)
				{
					if (piece.GetType() == binding.DataType)
					{
						// Each message in the data list is turned into a builder, giving one per
						// item in the same order.
						IEnumerable list = (IEnumerable)PropertyGet(binding.DataProperty, piece);
						List<IBuilderLite> builderList = new List<IBuilderLite>();
						foreach (IMessageLite msg in list)
						{
							builderList.Add(msg.WeakToBuilder());
						}
						// create list if null
						if (PropertyGet(binding.ViewModelProperty, this) == null)
						{
							// Rebuilds the closed generic type from its definition and first
							// argument, so a null List<T> property is replaced by an empty list of
							// the same T.
							var genType = (binding.ViewModelProperty.PropertyType.GetGenericTypeDefinition()
								.MakeGenericType(binding.ViewModelProperty.PropertyType.GetGenericArguments().First()));
							_sendDpChangesToData = false;
							PropertySet(binding.ViewModelProperty, this, Activator.CreateInstance(genType));
							_sendDpChangesToData = true;
						}
						IList vmList = PropertyGet(binding.ViewModelProperty, this) as IList;
						for (int j = 0; j < builderList.Count; j++)
						{
							// A model is created only for indices the list does not reach yet.
							// With two existing models and four messages, models are created at
							// indices 2 and 3 and all four get AddData.
							if (vmList != null && vmList.Count <= j)
							{
								Type type;
								lock (_owner._ProtoDataLock)
								{
									// The type is chosen from each message's ViewModelClass, built
									// under the owner's lock.
									type = GetTypeFromViewModelClassProperty(builderList[j].WeakBuild(), binding.ViewModelProperty.PropertyType.GetGenericArguments().First());
								}
								vmList.Add(((ViewModel)Activator.CreateInstance(type, _owner, this)));
							}
							((vmList != null ? vmList[j] : null) as ViewModel)?.AddData(builderList?[j]);
						}
					}
				}
			}
			else if (binding.Type == Fc4Binding.BindingType.ListOfOther)
			{
				foreach (IBuilderLite piece in bufferCopyList)
				{
					if (piece.GetType() == binding.DataType)
					{
						IList list = PropertyGet(binding.DataProperty, piece) as IList;
						// create list if null
						if (PropertyGet(binding.ViewModelProperty, this) == null)
						{
							var genType = (binding.ViewModelProperty.PropertyType.GetGenericTypeDefinition()
								.MakeGenericType(binding.ViewModelProperty.PropertyType.GetGenericArguments().First()));
							_sendDpChangesToData = false;
							PropertySet(binding.ViewModelProperty, this, Activator.CreateInstance(genType));
							_sendDpChangesToData = true;
						}
						IList vmList = PropertyGet(binding.ViewModelProperty, this) as IList;
						// Items are appended to whatever the list already holds; it is not cleared
						// first.
						foreach (var item in list.Cast<object>().ToList())
						{
							if (vmList != null)
							{
								vmList.Add(item);
							}
						}
					}
				}
			}
			// From here on, SetNewData, write-backs and the list helpers include this binding.
			_bindings.Add(binding);
		}

		/// <summary>
		/// Uses the last binding whose property name matches, ignoring case. It removes from the
		/// end one item at a time through RemoveFromList, so with three items it removes indices 2,
		/// 1 and then 0.
		/// </summary>
		public void Clear(string listProperty)
		{
			IList listToClear = null;
			foreach (var binding in _bindings.ToList())
			{
				if (string.Equals(binding.ViewModelProperty.Name, listProperty, StringComparison.OrdinalIgnoreCase))
				{
					listToClear = PropertyGet(binding.ViewModelProperty, this) as IList;
				}
			}
			while (listToClear != null && listToClear.Count > 0)
			{
				RemoveFromList(listToClear.Count - 1, listProperty);
			}
		}

		/// <summary>
		/// Matches bindings by name ignoring case; First throws when no buffer has the binding's
		/// data type. For lists of models the models are removed only after the lock is released,
		/// by reference, while other lists lose the item at once.
		/// </summary>
		public bool RemoveFromList(int index, string listProperty)
		{
			bool didChange = false;
			Dictionary<ViewModel, IList> itemsToRemove = new Dictionary<ViewModel, IList>();
			lock (_owner._ProtoDataLock)
			{
				foreach (var binding in _bindings.ToList())
				{
					if (string.Equals(binding.ViewModelProperty.Name, listProperty, StringComparison.OrdinalIgnoreCase))
					{
						var mobj = _buffers.First(b => b.GetType() == binding.DataType);
						IList mlist = PropertyGet(binding.ViewModelProperty, this) as IList;
						IList dlist = (IList)PropertyGet(binding.DataProperty, mobj);
						if (mlist != null)
						{
							if (binding.Type == Fc4Binding.BindingType.ListOfViewModel)
							{
								if (mlist.Count > index)
								{
									if (!itemsToRemove.ContainsKey(mlist[index] as ViewModel))
									{
										itemsToRemove.Add(mlist[index] as ViewModel, mlist);
									}
								}
							}
							else
							{
								if (mlist.Count > index)
								{
									mlist.RemoveAt(index);
								}
							}
							// The data removal runs under the owner's ChangedAndSync loop.
							// didChange becomes true only when a writable data list was longer
							// than the index and an item was taken out of it.
							do
							{
								if (!dlist.IsReadOnly && dlist.Count > index)
								{
									dlist.RemoveAt(index);
									RequiresSync = true;
									didChange = true;
								}
							} while (!_owner.ChangedAndSync());
						}
					}
				}
			}
			foreach (var pair in itemsToRemove)
			{
				pair.Value.Remove(pair.Key);
			}

			return didChange;
		}

		/// <summary>
		/// The index -1 means append, because InsertDefaultItemToList turns any negative index into
		/// the data list's count.
		/// </summary>
		public object AddDefaultItemToList(string listProperty, Type modelType = null)
		{
			return InsertDefaultItemToList(-1, listProperty, modelType);
		}

		/// <summary>
		/// Only list bindings count. With a list of 2 and newCount 5, three default items are
		/// appended. A null list is left alone, and the return value tells whether anything was
		/// added.
		/// </summary>
		public bool GrowToAtLeast(string listProperty, int newCount)
		{
			bool didAddValue = false;
			foreach (Fc4Binding b in _bindings.ToList())
			{
				if (string.Equals(b.ViewModelProperty.Name, listProperty, StringComparison.OrdinalIgnoreCase))
				{
					if (b.Type == Fc4Binding.BindingType.ListOfViewModel || b.Type == Fc4Binding.BindingType.ListOfOther)
					{
						IList l = PropertyGet(b.ViewModelProperty, this) as IList;
						while (l != null && l.Count < newCount)
						{
							AddDefaultItemToList(listProperty);
							didAddValue = true;
						}
					}
				}
			}
			return didAddValue;
		}

		/// <summary>
		/// The owner is synced first, so the data list that gets the insert reflects pending
		/// view-model edits.
		/// </summary>
		public object InsertDefaultItemToList(int index, string listProperty, Type modelType = null)
		{
			_owner.Sync();
			object newObj = null;
			List<ViewModel> vmsToInit = new List<ViewModel>();
			Dictionary<ViewModel, string> modelTypes = new Dictionary<ViewModel, string>();
			List<Fc4Binding> bindings = _bindings.ToList();
			List<IList> listsToCheckLength = new List<IList>();
			lock (_owner._ProtoDataLock)
			{
				foreach (var binding in bindings)
				{
					if (string.Equals(binding.ViewModelProperty.Name, listProperty, StringComparison.OrdinalIgnoreCase))
					{
						if (binding.Type == Fc4Binding.BindingType.ListOfViewModel)
						{
							var mobj = _buffers.First(b => b.GetType() == binding.DataType);
							IList dlist = (IList)PropertyGet(binding.DataProperty, mobj);
							IList mlist = PropertyGet(binding.ViewModelProperty, this) as IList;
							// An index that is negative or past the end becomes an append; with 4
							// data items, 9 becomes 4.
							if (index < 0 || index > dlist.Count)
							{
								index = dlist.Count;
							}
							do
							{
								dlist = (IList)PropertyGet(binding.DataProperty, mobj);
								// The default item is the element message type's default instance,
								// obtained by calling its static parameterless CreateBuilder. If
								// no such method exists, null is inserted.
								var val = binding.DataProperty.PropertyType.GetGenericArguments().First().GetMethod("CreateBuilder",new Type[0])?.Invoke(null, null) as IBuilderLite;
								if(dlist != null) dlist.Insert(index, val?.WeakDefaultInstanceForType);
								RequiresSync = true;
							} while (!_owner.ChangedAndSync());

							mlist = PropertyGet(binding.ViewModelProperty, this) as IList;
							// Models are added until the model list is as long as the data list.
							// The else branch below covers the case where a handler run during the
							// sync loop has already filled it.
							if (mlist != null && dlist != null && mlist.Count < dlist.Count)
							{
								while (mlist.Count < dlist.Count)
								{
									Type t = binding.ViewModelProperty.PropertyType;
									string strModelType = null;
									if (modelType == null)
									{
										modelType = t.GetGenericArguments().First();
									}
									else
									{
										// A type given by the caller is remembered by its
										// assembly-qualified name and written to ViewModelClass
										// after Init, so data loaded later recreates the same
										// subclass.
										strModelType = modelType.AssemblyQualifiedName;
									}
									_sendDpChangesToData = false;
									ViewModel newModel = (ViewModel)Activator.CreateInstance(modelType, _owner, this);
									// Inserts at the requested index, or at the end when the model
									// list is shorter than that index.
									int theIndex = index < mlist.Count ? index : mlist.Count;
									// Insert is called by reflection on the property's declared
									// list type; writes are off, so the collection handler does
									// not copy the list back.
									t?.GetMethod("Insert")?.Invoke(PropertyGet(binding.ViewModelProperty, this), new object[] { theIndex, newModel });
									_sendDpChangesToData = true;
									if (!string.IsNullOrEmpty(strModelType))
									{
										modelTypes[mlist[theIndex] as ViewModel] = strModelType;
									}
									vmsToInit.Add(mlist[theIndex] as ViewModel);
									if (mlist[theIndex] is ViewModel)
									{
										((ViewModel)mlist[theIndex]).AddData(((IMessageLite)dlist[theIndex]).WeakToBuilder());
										((ViewModel)mlist[theIndex]).RequiresSync = true;
										newObj = mlist[theIndex];
									}
								}
							}
							else if (mlist != null && mlist[index] is ViewModel)
							{
								((ViewModel)mlist[index]).AddData(((IMessageLite)dlist?[index])?.WeakToBuilder());
								((ViewModel)mlist[index]).RequiresSync = true;
								newObj = mlist[index];
							}
							listsToCheckLength.Add(dlist);
							listsToCheckLength.Add(mlist);
						}
						else
						{
							var mobj = _buffers.First(b => b.GetType() == binding.DataType);
							IList dlist = (IList)PropertyGet(binding.DataProperty, mobj);
							IList mlist = PropertyGet(binding.ViewModelProperty, this) as IList;
							if (index < 0 || index > dlist.Count)
							{
								index = dlist.Count;
							}
							var genType = binding.ViewModelProperty.PropertyType.GetGenericArguments().First();
							// Strings default to an empty string and other element types to the
							// result of their parameterless constructor, which is zero for
							// numbers.
							object val = genType == typeof(string) ? string.Empty : Activator.CreateInstance(genType);
							do
							{
								dlist.Insert(index, val);
								RequiresSync = true;
							} while (!_owner.ChangedAndSync());
							if (mlist != null)
							{
								// The view list gets the same value, clamped to its own length.
								mlist.Insert(Math.Min(index, mlist.Count), val);
							}
							newObj = val;
						}
					}
				}
			}
			// Initialization runs after the lock is released. RestoreDefaults(true) applies custom
			// defaults but leaves proto defaults alone, since the new model already holds a
			// default message.
			foreach (var vm in vmsToInit)
			{
				vm.Init();
				vm.RestoreDefaults(true);
				if (modelTypes.ContainsKey(vm))
				{
					vm.ViewModelClass = modelTypes[vm];
				}
			}
			if(listsToCheckLength.Count > 0)
			{
				var anyFailed = listsToCheckLength.Any(l => l.Count != listsToCheckLength.First().Count);
			}

			return newObj;
		}

		/// <summary>
		/// Returns false without changes when both builders are null, or when both build to equal
		/// messages. sendChanges marks the model for sync and, for the property sets made here,
		/// turns on writing back to buffers.
		/// </summary>
		public bool SetNewData(IBuilderLite oldData, IBuilderLite newData, bool sendChanges = false)
		{
			if(oldData == null && newData == null)
			{
				return false;
			}
			if (oldData != null && newData != null && oldData.WeakBuild().Equals(newData.WeakBuild()))
			{
				return false;
			}
			if (sendChanges)
			{
				RequiresSync = true;
			}
			try
			{
				lock (_owner._ProtoDataLock)
				{
					_sendDpChangesToData = sendChanges;
					bool didChange = false;
					for (int i = 0; i < _buffers.Count; i++)
					{
						// The new builder replaces every buffer of its exact type; if no buffer of
						// that type is held, it is not added.
						if (_buffers[i].GetType() == newData.GetType())
						{
							_buffers[i] = newData;
						}
					}

					List<Fc4Binding> bindings = _bindings.ToList();
					foreach (Fc4Binding binding in bindings)
					{
						if (binding.DataType != newData.GetType())
						{
							// this buffer doesn't match this binding
							continue;
						}
						PropertyDescriptor vmProp = binding.ViewModelProperty;
						PropertyDescriptor dataProp = binding.DataProperty;

						if (typeof(ViewModel).IsAssignableFrom(vmProp.PropertyType))
						{
							lock (_owner._ProtoDataLock)
							{
								if (PropertyGet(vmProp, this) is ViewModel)
								{
									// The recursive call comes first in the OR, so the child is
									// always updated even when didChange is already true.
									didChange = (PropertyGet(vmProp, this) as ViewModel).SetNewData(oldData == null ? null : (PropertyGet(dataProp, oldData) as IMessageLite).WeakToBuilder(), (PropertyGet(dataProp, newData) as IMessageLite).WeakToBuilder(), sendChanges) || didChange;
								}
							}
						}
						else if (typeof(IList).IsAssignableFrom(vmProp.PropertyType))
						{
							IList vmList, oldList, newList;
							lock (_owner._ProtoDataLock)
							{
								vmList = PropertyGet(vmProp, this) as IList;
								oldList = oldData == null ? null : PropertyGet(dataProp, oldData) as IList;
								newList = PropertyGet(dataProp, newData) as IList;
							}

							if (vmList != null && newList != null)
							{
								// Missing items are created: models are typed from ViewModelClass,
								// given their builder and initialized at once, and plain values
								// are copied over.
								while (vmList.Count < newList.Count)
								{
									if (typeof(ViewModel).IsAssignableFrom(vmProp.PropertyType.GetGenericArguments()[0]))
									{
										int index = vmList.Count;
										Type type = GetTypeFromViewModelClassProperty(newList[index] as IMessageLite, binding.ViewModelProperty.PropertyType.GetGenericArguments().First());
										vmList.Add(((ViewModel)Activator.CreateInstance(type, _owner, this)));
										(vmList[vmList.Count - 1] as ViewModel).AddData(((IMessageLite)newList[vmList.Count - 1]).WeakToBuilder());
										(vmList[vmList.Count - 1] as ViewModel).Init();
									}
									else
									{
										vmList.Add(newList[vmList.Count]);
									}
								}
								// The same view property may be bound to lists in several buffers,
								// and the view list is trimmed only below the longest of them.
								// Example: view 5, this data 3, another binding 5, so this data
								// list is padded with default messages up to 5; with the other at
								// 4, the last view item is removed and the data is then padded to
								// 4.
								while (vmList.Count > newList.Count)
								{
									int newSize = 0;
									foreach (var otherBinding in bindings)
									{
										if ((object)binding != (object)otherBinding && (object)binding.ViewModelProperty == (object)otherBinding.ViewModelProperty)
										{
											// list propeties may be defined in more than one proto
											lock (_owner._ProtoDataLock)
											{
												for (int c = 0; c < _buffers.Count; c++)
												{
													if (_buffers[c].GetType() == otherBinding.DataType)
													{
														IList tempList = PropertyGet(otherBinding.DataProperty, _buffers[c]) as IList;
														newSize = Math.Max(newSize, tempList.Count);
													}
												}
											}
										}
									}
									if (newSize >= vmList.Count)
									{
										// restore this one, the others are larger
										do
										{
											IBuilderLite val = (IBuilderLite)binding.DataProperty.PropertyType.GetGenericArguments().First().GetMethod("CreateBuilder", new Type[0]).Invoke(null, null);
											newList.Add(val.WeakDefaultInstanceForType);
											RequiresSync = true;
										} while (!_owner.ChangedAndSync());
									}
									else
									{
										vmList.Remove(vmList[vmList.Count - 1]);
									}
								}
								// Items are paired by index. A model whose index did not exist in
								// the old list gets a null old builder, so with an old list of 2
								// and a new one of 3, index 2 counts as added.
								for (int i = 0; i < vmList.Count; i++)
								{
									if (typeof(ViewModel).IsAssignableFrom(vmProp.PropertyType.GetGenericArguments()[0]))
									{
										ViewModel vmjo = vmList[i] as ViewModel;
										bool wasAdded = oldList == null || oldList.Count <= i;
										didChange = vmjo.SetNewData(wasAdded ? null : (oldList[i] as IMessageLite).WeakToBuilder(), (newList[i] as IMessageLite).WeakToBuilder(), sendChanges) || didChange;
									}
									else
									{
										if (oldList == null || oldList.Count <= i || !object.Equals(oldList[i], newList[i]))
										{
											didChange = true;
											vmList[i] = newList[i];
										}
									}
								}
							}
						}
						else
						{
							// A scalar is copied when there is no old data or the two values
							// differ by object.Equals, unless it is in the ignore set.
							if (oldData == null || !object.Equals(PropertyGet(dataProp, oldData), PropertyGet(dataProp, newData)))
							{
								if (!_propertiesThatIgnoreExternalChanges.Contains(vmProp.Name))
								{
									didChange = true;
									PropertySet(binding.ViewModelProperty, this, PropertyGet(binding.DataProperty, newData));
								}
							}
						}
					}

					// Writing back is switched on again for normal property changes whatever
					// sendChanges was.
					_sendDpChangesToData = true;
					return didChange;
				}
			}
			finally
			{
				// Listeners hear about every data set that got past the early returns, even when
				// nothing changed.
				if (NewDataSet != null) NewDataSet(this, null);
			}
		}

		public ICommand RestoreDefaultsCommand
		{
			// Each read returns a new command that calls RestoreDefaults(false).
			get { return new DelegateCommand(RDefaults); }
		}

		public void RDefaults()
		{
			RestoreDefaults(false);
		}

		/// <summary>
		/// Only bindings whose property is a plain CLR property are restored; dependency-property
		/// descriptors are skipped. The pass repeats until the owner's Owner accepts the change
		/// block, and ends early when nothing was restored.
		/// </summary>
		public virtual void RestoreDefaults(bool isNewViewModel = false)
		{
			bool didRestore = false;
			using (var b = new RootViewModel.ChangeBlock(_owner))
			{
				do
				{
					foreach (PropertyDescriptor normalProp in _bindings.Where(binding => binding.ViewModelProperty != null && !(binding.ViewModelProperty is DependencyPropertyDescriptor)).Select(binding => binding.ViewModelProperty).ToList())
					{
						didRestore = RestoreDefault(normalProp, isNewViewModel) || didRestore;
					}
					if (!didRestore) return;
				} while (!_owner.Owner.ChangedAndSync(b));
			}
		}

		/// <summary>
		/// The property name is matched ignoring case and the default is stored under the
		/// property's real name. Nothing is applied until RestoreDefault runs; the result is false
		/// when no property matches.
		/// </summary>
		public bool SetDefault(string propertyName, object newDefault)
		{
			PropertyInfo match = _ClassInfo[GetType()].Properties.Where(p => p.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
			if (match != null)
			{
				_defaults[match.Name] = new Fc4Default(Fc4Default.DefaultType.UseCustomDefault, newDefault);
				return true;
			}
			return false;
		}

		public bool RestoreDefault(string propertyName, bool isNewViewModel = false)
		{
			// Unlike SetDefault, this matches the name with case.
			var match = _bindings.Where(binding => binding.ViewModelProperty != null && !(binding.ViewModelProperty is DependencyPropertyDescriptor)).Select(binding => binding.ViewModelProperty).Where(p => string.Equals(p.Name, propertyName)).FirstOrDefault();
			return match != null && RestoreDefault(match, isNewViewModel);
		}

		/// <summary>
		/// Nested models and lists of models restore themselves recursively, and other lists are
		/// left as they are; all of these return true. A scalar gets its custom default, or the
		/// value a fresh builder of the data type holds; any other default type sets nothing and
		/// still returns true.
		/// </summary>
		public bool RestoreDefault(PropertyDescriptor normalProp, bool isNewViewModel = false)
		{
			Fc4Default.DefaultType defaultType = Fc4Default.DefaultType.UseProtoDefault;
			object customDefault = null;
			if (_defaults.ContainsKey(normalProp.Name))
			{
				defaultType = _defaults[normalProp.Name].Value;
				customDefault = _defaults[normalProp.Name].CustomDefault;
			}
			if (typeof(ViewModel).IsAssignableFrom(normalProp.PropertyType))
			{
				ViewModel obj = (ViewModel)PropertyGet(normalProp, this);
				if (obj != null)
				{
					obj.RestoreDefaults();
				}
			}
			else if (typeof(IEnumerable).IsAssignableFrom(normalProp.PropertyType) &&
				normalProp.PropertyType.GetGenericArguments().Count() > 0 &&
				typeof(ViewModel).IsAssignableFrom(normalProp.PropertyType.GetGenericArguments().First()))
			{
				lock (_owner._ProtoDataLock)
				{
					IEnumerable list = PropertyGet(normalProp, this) as IEnumerable;
					if (list != null)
					{
						foreach (var i in list)
						{
							if (i is ViewModel)
							{
								(i as ViewModel).RestoreDefaults();
							}
						}
					}
				}
			}
			else if (typeof(IList).IsAssignableFrom(normalProp.PropertyType))
			{
				return true;
			}
			else
			{
				if (defaultType == Fc4Default.DefaultType.UseCustomDefault)
				{
					PropertySet(normalProp, this, customDefault);
				}
				else if (defaultType == Fc4Default.DefaultType.UseProtoDefault)
				{
					// A new model already holds a default message, so the proto default is not
					// applied again and false is returned.
					if (isNewViewModel) return false;
					Fc4Binding match = _bindings.Where(binding => binding.ViewModelProperty.Name == normalProp.Name).First();
					// The builder type needs a parameterless constructor; the field's default is
					// read from this fresh instance.
					IBuilderLite obj = (IBuilderLite)Activator.CreateInstance(match.DataType);
					PropertySet(normalProp, this, PropertyGet(match.DataProperty, obj));
				}
			}
			return true;
		}

		public bool SpoofChangesAsShortcuts
		{
			get { return _spoofDpChangesAsShortcuts; }
			set { _spoofDpChangesAsShortcuts = value; }
		}

		bool _HasOwnShortcutsPrefix;
		string _ShortcutsPrefix;
		/// <summary>
		/// An explicit value marks the prefix as the model's own, so later changes in the parent no
		/// longer replace it.
		/// </summary>
		public string ShortcutsPrefix
		{
			get { return _ShortcutsPrefix; }
			set
			{
				if (_ShortcutsPrefix != value)
				{
					string prev = _ShortcutsPrefix;
					_ShortcutsPrefix = value;
					_HasOwnShortcutsPrefix = true;
					NotifyPropertyChanged("ShortcutsPrefix");
					ProcessShortcutsPrefixChanged(_ShortcutsPrefix, prev);
				}
			}
		}

		public bool IsInitialized
		{
			get { return _isInitialized; }
		}

		protected void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// A child that has left the list stops following this model's shortcut prefix.
			if (e.OldItems != null)
			{
				// Only items that are no longer in the collection at all lose the handler, so a
				// move or a replace that keeps an item keeps its subscription.
				foreach (ViewModel vm in e.OldItems.OfType<ViewModel>().Where(old => !((IEnumerable)sender).Cast<object>().Any(o => o == old)))
				{
					ShortcutsPrefixChanged -= vm._parentShortcutsPrefixChanged;
				}
			}
			ProcessCollectionChanged(sender, e);
		}

		/// <summary>
		/// Removes the shortcuts registered under the old prefix, registers the prefix+suffix and
		/// prefix+suffix+"_delta" names under the new one, and seeds each name's state from the
		/// current value. With prefix "ch1." and suffix "gain", the names are "ch1.gain" and
		/// "ch1.gain_delta".
		/// </summary>
		protected virtual void ProcessShortcutsPrefixChanged(string newValue, string oldValue)
		{
			string strValue = newValue;
			string lastValue = oldValue;
			List<Fc4Binding> bindings = _bindings.ToList();
			if (lastValue != null)
			{
				foreach (Fc4Binding b in bindings)
				{
					foreach (ShortcutsSuffix s in _ClassInfo[GetType()].PropertyAttributes[b.ViewModelProperty.Name].OfType<ShortcutsSuffix>().ToList())
					{
						Shortcuts.GetShortcuts().RemoveFromShortcut(lastValue + s.Value,
							this.OnSuffixShortcutTriggered);
						Shortcuts.GetShortcuts().RemoveFromShortcut(lastValue + s.Value + "_delta",
							this.OnSuffixShortcutTriggered);
						_suffixToPropertyDict.Remove(s.Value);
					}
				}
			}
			if (strValue != null)
			{
				foreach (Fc4Binding b in bindings)
				{
					if (_ClassInfo[GetType()].PropertyAttributes.ContainsKey(b.ViewModelProperty.Name))
					{
						foreach (ShortcutsSuffix s in _ClassInfo[GetType()].PropertyAttributes[b.ViewModelProperty.Name].OfType<ShortcutsSuffix>().ToList())
						{
							Shortcuts.GetShortcuts().AddShortcut(strValue + s.Value, b.ViewModelProperty.PropertyType, b.ViewModelProperty.PropertyType);
							Shortcuts.GetShortcuts().AddShortcut(strValue + s.Value + "_delta", b.ViewModelProperty.PropertyType, b.ViewModelProperty.PropertyType);
							Shortcuts.GetShortcuts().AttachToShortcut(strValue + s.Value,
								OnSuffixShortcutTriggered);
							Shortcuts.GetShortcuts().AttachToShortcut(strValue + s.Value + "_delta",
								OnSuffixShortcutTriggered);
							object val = PropertyGet(b.ViewModelProperty, this);
							if (!(val is ViewModel))
							{
								Shortcuts.GetShortcuts().SetState(strValue + s.Value, val);
							}
							// Dictionary.Add throws on a key already present, so a suffix must not
							// be registered twice in one model.
							_suffixToPropertyDict.Add(s.Value, b.ViewModelProperty);
						}
					}
					// A nested model gets this prefix plus the modifier as its own prefix, which
					// also stops it from following the parent's later changes.
					foreach (ShortcutPrefixModifier s in _ClassInfo[GetType()].PropertyAttributes[b.ViewModelProperty.Name].OfType<ShortcutPrefixModifier>().ToList())
					{
						ViewModel vm = PropertyGet(b.ViewModelProperty, this) as ViewModel;
						if (vm != null && !string.IsNullOrEmpty(ShortcutsPrefix))
						{
							vm.ShortcutsPrefix = ShortcutsPrefix + s.Value;
						}
					}
				}
			}
			// Raised last, so children that inherit the prefix see the new value.
			if (ShortcutsPrefixChanged != null) ShortcutsPrefixChanged(this, EventArgs.Empty);
		}

		private void OnSuffixShortcutTriggered(object sender, ShortcutEventArgs e)
		{
			// Cleared while handling, so the resulting property change is not sent back as a macro
			// shortcut.
			_spoofDpChangesAsShortcuts = false;
			bool asDelta = false;
			// The name is lowercased before the prefix is removed. With prefix "ch1." and name
			// "ch1.gain_delta", the suffix becomes "gain" and asDelta is true.
			string suffix = e.ShortcutName.ToLower().Replace(ShortcutsPrefix, "");
			if (suffix.EndsWith("_delta"))
			{
				suffix = suffix.Replace("_delta", "");
				asDelta = true;
			}
			// A bool shortcut sent with no value toggles: the stored state is read and its
			// opposite is used.
			if (e.ShortcutHandlerPair.Properties.ShortcutType.Type == typeof(bool) && e.Value == null)
			{
				bool? stateReply = Shortcuts.GetShortcuts().GetState(e.ShortcutName) as bool?;
				if (stateReply.HasValue)
				{
					e.Value = !stateReply.Value;
				}
			}
			string propName = _suffixToPropertyDict.ContainsKey(suffix) ? _suffixToPropertyDict[suffix].Name : null;
			if (propName != null)
			{
				SetProperty(propName, e.Value == null ? null : e.Value.ToString(), asDelta);
			}
			_spoofDpChangesAsShortcuts = true;
		}

		/// <summary>
		/// Slaves get the same change first. With writing on, the value goes into every differing
		/// bound buffer field and the model is marked for sync; then, when a prefix is set, the
		/// shortcut side is updated.
		/// </summary>
		private void BaseProcessProperty(string propertyName, object newValue)
		{
			if (string.Equals(propertyName, "ViewModelClass", StringComparison.OrdinalIgnoreCase))
			{
				// special case, should not change when syncing
				return;
			}
			foreach (var vm in _slaves)
			{
				vm.BaseProcessProperty(propertyName, newValue);
			}
			lock (_owner._ProtoDataLock)
			{
				if (_sendDpChangesToData)
				{
					do
					{
						List<Fc4Binding> bindingCopyList = _bindings.ToList();
						List<IBuilderLite> bufferCopyList = _buffers.ToList();
						foreach (var binding in bindingCopyList)
						{
							if (binding.ViewModelProperty.Name == propertyName)
							{
								foreach (IBuilderLite buffer in bufferCopyList)
								{
									if (buffer.GetType() == binding.DataType && !object.Equals(PropertyGet(binding.DataProperty, buffer), newValue))
									{
										// Writing is switched off around these sets, so the
										// notification that setting the view property may raise
										// does not come back into this loop.
										_sendDpChangesToData = false;
										PropertySet(binding.DataProperty, buffer, newValue);
										if (!object.Equals(PropertyGet(binding.ViewModelProperty, this), newValue))
										{
											PropertySet(binding.ViewModelProperty, this, newValue);
										}
										_sendDpChangesToData = true;
										RequiresSync = true;
									}
								}
							}
						}
					}
					while (!_owner.ChangedAndSync());
				}

				if (!string.IsNullOrEmpty(ShortcutsPrefix))
				{
					foreach (var binding in _bindings.ToList())
					{
						if (binding.ViewModelProperty.Name == propertyName)
						{
							// The change is reported for macro recording under each
							// ShortcutsSuffix name, while ShortcutsStateSuffix names only get
							// their stored state updated.
							if (_spoofDpChangesAsShortcuts)
							{
								foreach (ShortcutsSuffix suffix in _ClassInfo[GetType()].PropertyAttributes[binding.ViewModelProperty.Name].OfType<ShortcutsSuffix>().ToList())
								{
									ShortcutEventArgs e = new ShortcutEventArgs();
									e.ShortcutName = ShortcutsPrefix + suffix.Value;
									e.Value = newValue;
									Shortcuts.GetShortcuts().SendShortcutToMacro(e.ShortcutName, e.Value);
								}
							}
							foreach (ShortcutsStateSuffix suffix in _ClassInfo[GetType()].PropertyAttributes[binding.ViewModelProperty.Name].OfType<ShortcutsStateSuffix>().ToList())
							{
								Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + suffix.Value, newValue);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// The whole view list is copied into the matching data list by clearing it and adding each
		/// item, and only when both lists have equal element types. Changes made while writing is
		/// off are ignored.
		/// </summary>
		protected virtual void ProcessCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (!_sendDpChangesToData) return;
			do
			{
				// The binding is found by reference to the collection that raised the event; a
				// collection that is not bound does nothing.
				Fc4Binding binding = GetBindingForViewModelObject(sender);
				if (binding != null)
				{
					lock (_owner._ProtoDataLock)
					{
						IList dataList = (IList)PropertyGet(binding.DataProperty, _buffers.FirstOrDefault(d => d.GetType() == binding.DataType));
						IList vmList = sender as IList;
						if (dataList != null && vmList != null && binding.AreListArgumentsEqual())
						{
							dataList.Clear();
							foreach (var i in vmList)
							{
								dataList.Add(i);
							}
							RequiresSync = true;
						}
					}
				}
			}
			while(!_owner.ChangedAndSync());
		}

		protected void ConstructClassInfo()
		{
			if (!_ClassInfo.ContainsKey(GetType()))
			{
				lock (_ClassInfoLock) // protect any background thread calls to Init
				{
					if (!_ClassInfo.ContainsKey(GetType()))
					{
						// For a direct subclass only its own public properties are listed, which
						// leaves out ViewModel's own properties such as RequiresSync; deeper
						// subclasses also list inherited ones. ViewModelClass is then added in
						// every case.
						BindingFlags BFlags = GetType().BaseType == typeof(ViewModel) ? BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public : BindingFlags.Instance | BindingFlags.Public;
						VmClassInfo c = new VmClassInfo()
						{
							Properties = GetType().GetProperties(BFlags).ToList(),
							PropertyAttributes = new Dictionary<string, IEnumerable<Attribute>>(),
							PropertySetters = new Dictionary<string, MethodInfo>(),
							PropertyGetters = new Dictionary<string, MethodInfo>()
						};
						c.Properties.Add(GetType().GetProperty("ViewModelClass"));
						_ClassInfo[GetType()] = c;
					}
				}
			}
		}

		/// <summary>
		/// Returns the first binding whose current property value is the same reference as obj, or
		/// null when none is.
		/// </summary>
		protected Fc4Binding GetBindingForViewModelObject(object obj)
		{
			foreach (Fc4Binding binding in _bindings.ToList())
			{
				if (PropertyGet(binding.ViewModelProperty, this) == obj)
				{
					return binding;
				}
			}
			return null;
		}

		/// <summary>
		/// Bound properties are first written back synchronously through BaseProcessProperty.
		/// Handlers then run on a thread-pool task after this returns, and the handler is checked
		/// again there because it may have been removed by then.
		/// </summary>
		protected void NotifyPropertyChanged(string property)
		{
			foreach (var binding in _bindings.ToList())
			{
				if (binding.ViewModelProperty.Name == property)
				{
					BaseProcessProperty(property, PropertyGet(binding.ViewModelProperty, this));
				}
			}
			if (PropertyChanged != null)
			{
				Task.Run(() =>
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs(property));
					}
				});
			}
		}

		/// <summary>
		/// A null value restores the field's proto default from a fresh builder. Colors are parsed
		/// with ColorConverter, and delta values for int, float and double add to the current
		/// value, so current 10 with "-3" gives 7. Conversion errors are caught and reported as a
		/// message.
		/// </summary>
		protected void SetProperty(string propertyName, string propertyValue, bool asDelta)
		{
			foreach (Fc4Binding b in _bindings.ToList())
			{
				PropertyDescriptor p = b.ViewModelProperty;
				if (p.Name == propertyName)
				{
					try
					{
						object curVal = PropertyGet(p, this);
						if (propertyValue == null)
						{
							IBuilderLite empty = (IBuilderLite)Activator.CreateInstance(b.DataType);
							PropertySet(p, this, PropertyGet(b.DataProperty, empty));
						}
						else if (p.PropertyType == typeof(System.Windows.Media.Color))
						{
							PropertySet(p, this, System.Windows.Media.ColorConverter.ConvertFromString(propertyValue));
						}
						else if (asDelta && p.PropertyType == typeof(int))
						{
							PropertySet(p, this, (int)FixedConvert.ChangeType(propertyValue, p.PropertyType) + (int)curVal);
						}
						else if (asDelta && p.PropertyType == typeof(float))
						{
							PropertySet(p, this, (float)FixedConvert.ChangeType(propertyValue, p.PropertyType) + (float)curVal);
						}
						else if (asDelta && p.PropertyType == typeof(double))
						{
							PropertySet(p, this, (double)FixedConvert.ChangeType(propertyValue, p.PropertyType) + (double)curVal);
						}
						else
						{
							PropertySet(p, this, FixedConvert.ChangeType(propertyValue, p.PropertyType));
						}
					}
					catch
					{
						NotificationSystem.Instance.AddMessage("Property Value for  " + p.Name + " property is wrong type, should be " + p.PropertyType.ToString());
					}
				}
			}
		}
	}
}
