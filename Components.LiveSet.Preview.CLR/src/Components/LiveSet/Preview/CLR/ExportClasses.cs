/*
 * Holds XML-serializable data for a preview project. A VSEProject owns a list of VSEAngle objects
 * and a LayerGroup, and each VSEAngle owns lists of PositionKey and FlareLayer items. The
 * XmlAttribute, XmlArray and XmlIgnore markers decide how XmlSerializer writes each member.
 * VSEAngle and VSEProject share one teardown pattern: Dispose and the finalizer both reach
 * DestructUnmanaged, and an m_destructed flag lets it run only once. ProgressArgs is a separate
 * EventArgs payload carrying a message, a progress number and outcome flags.
 */
using System;
using System.Collections;
using System.Windows;

namespace Components.LiveSet.Preview.CLR
{
    #region Keyframe class

    /// <summary>
    /// Class contains a camera keyframe.
    /// </summary>
    [Serializable()]
    public class PositionKey : IDisposable
    {
        // Members
        private bool m_usedefaultzoom;
        private double m_DefZoomLevel;
        private double m_DefZoomX;
        private double m_DefZoomY;
        private double m_ZoomLevel;
        private double m_ZoomX;
        private double m_ZoomY;

        /// <summary>
        /// A new key starts with every zoom value at 0 and UseDefaultZoom set to true.
        /// </summary>
        public PositionKey()
        {
            m_DefZoomLevel = 0;
            m_DefZoomX = 0;
            m_DefZoomY = 0;
            m_ZoomLevel = 0;
            m_ZoomX = 0;
            m_ZoomY = 0;
            m_usedefaultzoom = true;
        }

        #region properties

        /// <summary>
        /// XmlAttribute writes each property as an attribute on the PositionKey element rather than
        /// as a child element.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public bool UseDefaultZoom { get { return m_usedefaultzoom; } set { m_usedefaultzoom = value; } }

        [System.Xml.Serialization.XmlAttribute()]
        public double DefaultZoomLevel { get { return m_DefZoomLevel; } set { m_DefZoomLevel = value; } }

        [System.Xml.Serialization.XmlAttribute()]
        public double DefaultZoomX { get { return m_DefZoomX; } set { m_DefZoomX = value; } }

        [System.Xml.Serialization.XmlAttribute()]
        public double DefaultZoomY { get { return m_DefZoomY; } set { m_DefZoomY = value; } }

        [System.Xml.Serialization.XmlAttribute()]
        public double ZoomLevel { get { return m_ZoomLevel; } set { m_ZoomLevel = value; } }

        [System.Xml.Serialization.XmlAttribute()]
        public double ZoomX { get { return m_ZoomX; } set { m_ZoomX = value; } }

        [System.Xml.Serialization.XmlAttribute()]
        public double ZoomY { get { return m_ZoomY; } set { m_ZoomY = value; } }

        #endregion

        #region cleanup

        /// <summary>
        /// dispose of unmanaged resources
        /// </summary>
        /// <param name="disposing">dispose or destruct</param>
        protected virtual void Dispose(bool disposing)
        {
            // Both branches are empty because PositionKey holds only bool and double fields, so
            // there is nothing to release; the method is virtual so a derived class can override
            // it.
            if (disposing)
            {
                // dispose everything
            }
            else
            {
                // destruct everything
            }
        }
        /// <summary>
        /// Dispose interface implementation
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // PositionKey declares no finalizer, so this call has an effect only if a derived
            // class adds one.
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    #endregion


    #region VSE timeline classes

    /// <summary>
    /// Class contains data on a single camera angle
    /// </summary>
    [Serializable()]
    public class VSEAngle : IDisposable
    {
        // Members
        private string m_displayname;
        private bool m_default;
        private bool m_destructed;
        private string m_alias;
        private int m_selected_key;

        /// <summary>
        /// The ArrayList is untyped, so XmlArrayItem tells XmlSerializer that its items are
        /// PositionKey objects, each written as a PositionKey element inside a CameraKeyframes
        /// element; items of any other type make serialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("PositionKey", typeof(PositionKey))]
        [System.Xml.Serialization.XmlArray("CameraKeyframes")]
        public ArrayList CameraKeyframes;

        /// <summary>
        /// Same scheme for flares: a LensFlares element holding one FlareLayer element per item.
        /// </summary>
        [System.Xml.Serialization.XmlArray("LensFlares")]
        [System.Xml.Serialization.XmlArrayItem("FlareLayer", typeof(FlareLayer))]
        public ArrayList LensFlares;

        public VSEAngle()
        {
            m_displayname = String.Empty;
            m_default = false;
            m_destructed = false;
            m_alias = String.Empty;
            m_selected_key = 0;

            // Both lists are created here, so a newly constructed angle never has null lists.
            CameraKeyframes = new ArrayList();
            LensFlares = new ArrayList();
        }

        #region destructor

        private void Destruct()
        {
            DestructUnmanaged();
        }

        protected virtual void DestructUnmanaged()
        {
            // The flag makes teardown run at most once, so a second Dispose call does nothing.
            if (m_destructed == false)
            {
                CameraKeyframes.Clear();
                if (CameraKeyframes is IDisposable)
                    (CameraKeyframes as IDisposable).Dispose();
                // Each layer is disposed through an empty using block, and this happens before
                // Clear, which drops the references. The foreach casts every item to FlareLayer,
                // so an item of another type would throw InvalidCastException here.
                foreach (FlareLayer v in LensFlares)
                    using (v) { }
                LensFlares.Clear();
                if (LensFlares is IDisposable)
                    (LensFlares as IDisposable).Dispose();
                m_destructed = true;
            }
        }
        #endregion

        #region properties

        [System.Xml.Serialization.XmlAttribute()]
        public string Alias { get { return m_alias; } set { m_alias = value; } }

        [System.Xml.Serialization.XmlAttribute()]
        public string DisplayName { get { return m_displayname; } set { m_displayname = value; } }

        [System.Xml.Serialization.XmlAttribute()]
        public bool DefaultAngle { get { return m_default; } set { m_default = value; } }

        /// <summary>
        /// XmlIgnore keeps this value out of the XML, so a deserialized angle has the constructor's
        /// value of 0.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public int SelectedKeyframe { get { return m_selected_key; } set { m_selected_key = value; } }

        #endregion

        #region Dispose/Finalize

        ~VSEAngle() { Destruct(); }

        /// <summary>
        /// dispose of unmanaged resources
        /// </summary>
        /// <param name="disposing">dispose or destruct</param>
        protected virtual void Dispose(bool disposing)
        {
            // Destruct only forwards to DestructUnmanaged, so both branches run the same teardown
            // and the flag does not change the result.
            if (disposing)
            {
                // dispose everything
                Destruct();
            }
            else
            {
                // destruct everything
                DestructUnmanaged();
            }
        }

        /// <summary>
        /// Dispose interface implementation
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Teardown has already run, so the finalizer is suppressed and the object does not
            // stay queued for finalization.
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Carries a progress report for event handlers. All three constructors start with Complete,
    /// Failed and Canceled false. The flags are public fields that can be changed after
    /// construction.
    /// </summary>
    public class ProgressArgs : EventArgs
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="m">Progress message.</param>
        /// <param name="p">Progress value 0-100%</param>
        public ProgressArgs(String m, Int32 p)
        {
            // Example: new ProgressArgs("Loading", 40) gives Message "Loading" and Progress 40
            // with all flags false. Progress is stored as given and is not clamped to 0–100.
            Complete = false;
            Failed = false;
            Canceled = false;
            Message = m;
            Progress = p;
        }

        /// <summary>
        /// Class constructor with no set progress values (-1).
        /// </summary>
        /// <param name="m">Progress message.</param>
        public ProgressArgs(String m)
        {
            Complete = false;
            Failed = false;
            Canceled = false;
            Message = m;
            Progress = -1; 
        }

        /// <summary>
        /// Class constructor with no set values
        /// </summary>
        public ProgressArgs()
        {
            Complete = false;
            Failed = false;
            Canceled = false;
            // With no message supplied, Message is an empty string rather than null.
            Message = String.Empty;
            Progress = -1;
        }

        /// <summary>
        /// Class properties
        /// </summary>
        public Boolean Complete;
        public Boolean Failed;
        public Boolean Canceled;
        public String Message;
        public Int32 Progress;
    }
    #endregion

    /// <summary>
    /// Class containing data on the VSE project.
    /// </summary>
    [Serializable()]
    public class VSEProject : IDisposable
    {
        // Members
        private string m_imagebase;
        private bool m_destructed;
        private int m_majorver;
        private int m_minorver;

        /// <summary>
        /// Camera angles of the project, serialized as an Angles
        /// element that holds one Angle element per angle.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("Angle", typeof(VSEAngle))]
        [System.Xml.Serialization.XmlArray("Angles")]
        public ArrayList Angles;

        /// <summary>
        /// Project layer structure or undefined.
        /// </summary>
        public LayerGroup ProjectLayers;

        /// <summary>
        /// XmlSerializer calls this constructor before it reads the XML, so these values remain
        /// only for members the XML does not supply.
        /// </summary>
        public VSEProject()
        {
            Angles = new ArrayList();
            ProjectLayers = new LayerGroup();
            m_imagebase = String.Empty;
            m_destructed = false;
            m_majorver = 0;
            m_minorver = 0;
            
            // Every new project starts with its layer group's Angles member set to the string
            // "All".
            ProjectLayers.Angles = "All";
        }

        #region destructor

        private void Destruct()
        {
            DestructUnmanaged();
        }

        protected virtual void DestructUnmanaged()
        {
            // Guards against a second teardown, for example when Dispose is called twice.
            if (m_destructed == false)
            {

                if (Angles is IDisposable)
                    ((IDisposable)Angles).Dispose();
                // ProjectLayers is a public field that can be set to null after construction, so
                // it is checked before the cast and Dispose call.
                if (ProjectLayers != null)
                    ((IDisposable)ProjectLayers).Dispose();
                m_destructed = true;
            }
        }
        #endregion

        #region properties

        [System.Xml.Serialization.XmlAttribute()]
        public string ImageBase { get { return m_imagebase; } set { m_imagebase = value; } }

        /// <summary>
        /// The version numbers are written as attributes of the project element and default to 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public int MajorVersion { get { return m_majorver; } set { m_majorver = value; } }

        [System.Xml.Serialization.XmlAttribute()]
        public int MinorVersion { get { return m_minorver; } set { m_minorver = value; } }

        #endregion

        #region Dispose/Finalize

        /// <summary>
        /// The finalizer runs the same teardown as Dispose when Dispose was never called.
        /// </summary>
        ~VSEProject() { Destruct(); }

        /// <summary>
        /// dispose of unmanaged resources
        /// </summary>
        /// <param name="disposing">dispose or destruct</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose everything
                Destruct();
            }
            else
            {
                // destruct everything
                DestructUnmanaged();
            }
        }

        /// <summary>
        /// Dispose interface implementation
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose, this stops the finalizer above from running.
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    
}
