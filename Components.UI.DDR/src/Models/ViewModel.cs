/*
 * Base for nodes in a view-model tree. Each node knows its root Owner and its Parent, raises
 * PropertyChanged, and bubbles change notices up the Parent chain until a node without a parent.
 * Factory helpers create child models owned by the same root and parented to the calling node. XML
 * loading and saving are virtual hooks for subclasses.
 */
using Framework.UI.Video;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows;
using System.Xml.Linq;
namespace Components.UI.DDR.Models
{
    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public RootViewModel Owner { get; protected set; }
        public ViewModel Parent { get; protected set; }
        public virtual String ShortcutsPrefix { get; set; }

        public ViewModel(RootViewModel owner, ViewModel parent)
        {
            this.Owner = owner;
            this.Parent = parent;
            // Init is virtual and runs from here before any derived constructor body.
            this.Init();
        }

        public virtual void Init()
        {

        }

        /// <summary>
        /// The model is added before Init is called again, so collection handlers see it first;
        /// Init therefore runs twice for each model created by these helpers, once from the
        /// constructor and once here.
        /// </summary>
        public ClipModel AddDefaultClip(ICollection<ClipModel> list)
        {
            var model = new ClipModel(this.Owner, this);
            list.Add(model);
            model.Init();
            return model;
        }

        public ClipModel AddDefaultTransition(ICollection<ClipModel> list)
        {
            var model = new TransitionModel(this.Owner, this);
            list.Add(model);
            model.Init();
            return model;
        }

        public DDRModel AddDefaultDDR(ICollection<DDRModel> list)
        {
            var model = new DDRModel(this.Owner, this);
            list.Add(model);
            model.Init();
            return model;
        }
        public PresetModel AddDefaultPreset(ICollection<PresetModel> list)
        {
            var model = new PresetModel(this.Owner, this);
            list.Add(model);
            model.Init();
            return model;
        }

        public ClipModel InsertDefaultClip(int index, IList<ClipModel> list)
        {
            var model = new ClipModel(this.Owner, this);
            list.Insert(index, model);
            model.Init();
            return model;
        }

        public ClipModel InsertDefaultTransition(int index, IList<ClipModel> list)
        {
            var model = new TransitionModel(this.Owner, this);
            list.Insert(index, model);
            model.Init();
            return model;
        }

        /// <summary>
        /// An out-of-range index returns false instead of throwing.
        /// </summary>
        public bool RemoveFromList<T>(int index, IList<T> list) where T : ViewModel
        {
            if (index < 0 || index >= list.Count)
                return false;

            list.RemoveAt(index);
            return true;
        }

        public virtual string GetRoutedPrefix(int index)
        {
            return string.Empty;
        }

        /// <summary>
        /// An empty or null name does nothing; serialize true also bubbles a change up the tree.
        /// </summary>
        protected void NotifyPropertyChanged(string prop, bool serialize = false)
        {
            if (string.IsNullOrEmpty(prop))
                return;

            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }

            if (serialize)
            {
                Changed();
            }
        }

        public virtual bool IsRoutedPrefixEnabled(int index)
        {
            return false;
        }

        /// <summary>
        /// Replaces the caller's field through ref with a fresh collection, so any earlier
        /// collection stops being tracked.
        /// </summary>
        protected virtual void RegisterList<T>(ref ThreadSafeObservableCollection<T> list)
        {
            list = new ThreadSafeObservableCollection<T>();
            list.CollectionChanged += ProcessCollectionChanged;
        }

        protected virtual void ProcessCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Changed();
        }

        protected virtual void ProcessShortcutsPrefixChanged(String newValue, String oldValue)
        {
            
        }

        internal void OnChildChanged()
        {
            Changed();
        }

        /// <summary>
        /// Each ancestor's Changed is called in turn through OnChildChanged, so an override at any
        /// level sees changes from all its descendants.
        /// </summary>
        protected virtual void Changed()
        {
            if (this.Parent != null)
                this.Parent.OnChildChanged();
        }

        /// <summary>
        /// The base writes nothing and reports false.
        /// </summary>
        public virtual bool GetXML(XElement elm)
        {
            return false;
        }

        public virtual void SetXML(XElement elm)
        {
        }
    }
}
