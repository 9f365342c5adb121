/*
 * Forms a tree of preview layers serialized as XML; Layers holds children of several concrete
 * types, including nested groups. Callers give the group a device through SetPreview and the
 * project angle list through ParseAngles. ParseAngles decides, per angle, whether each group is
 * shown and recurses into child groups. LoadImages, SelectAngle, ReloadProxies and Highlight then
 * walk the children, dispatching on each child's exact runtime type. SelectAngle, ReloadProxies
 * and Highlight skip nested groups hidden in the current angle; LoadImages lets each nested group
 * decide for itself. ReleaseResources disposes the children once.
 */
namespace Components.LiveSet.Preview.CLR
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Xml;
    using System.Xml.Serialization;
    using FrameWork;
    using FrameWork.Bitmaps;
    using FrameWork.OpenGL;
    using FrameWork.OpenGL.resource;


    [Serializable()]
    public class LayerGroup : Layer
    {
    /// <summary>
    /// The XmlArrayItem entries map each element name to the child type it is read and written as.
    /// </summary>
    [XmlArray("Layers")]
    [XmlArrayItem("Layer", typeof(Layer))]
    [XmlArrayItem("MappingLayerGroup", typeof(MappingLayerGroup))]
    [XmlArrayItem("ImageLayerGroup", typeof(ImageLayerGroup))]
    [XmlArrayItem("BoxLayer", typeof(BoxLayer))]
    [XmlArrayItem("ShadowLayer", typeof(ShadowLayer))]
    [XmlArrayItem("LayerGroup", typeof(LayerGroup))]
    public ArrayList Layers;
    /// <summary>
    /// Not serialized. ReleaseResources only clears this list; it does not dispose the entries.
    /// </summary>
    [XmlIgnore()]
    public List<Layer> m_slaves;
    /// <summary>
    /// One flag per project angle, in the order of the list given to ParseAngles; true means this
    /// group is shown in that angle. Parent groups index it with their m_angle.
    /// </summary>
    [XmlIgnore()]
    public List<bool> usedangles;
    private string m_stylename;
    private string m_rootdir;
    private string m_imagebase;
    private string m_anglename;
    /// <summary>
    /// Index of the current angle in the project list. It indexes child groups' usedangles, so it
    /// must be below their count.
    /// </summary>
    private int m_angle;
    /// <summary>
    /// Project angle list set by ParseAngles and shared by reference with every nested group.
    /// LoadImages looks angles up in it, so it must be set first.
    /// </summary>
    private List<string> m_projectanglelist;
    private unsafe device* m_previewdevice;
    private unsafe image_access* m_p_shared_uv;
    private PreviewControl m_pc;
    private bool m_parentenabled;
    private string m_anglenames;
    private bool m_destructed;
    private bool m_hideheader;
    private bool m_isstyle;

    public unsafe LayerGroup()
    	: base()
    {
    Layers = new ArrayList();
    m_slaves = new List<Layer>();
    usedangles = new List<bool>();
    m_stylename = string.Empty;
    m_rootdir = string.Empty;
    m_imagebase = string.Empty;
    m_anglename = string.Empty;
    m_angle = 0;
    m_projectanglelist = null;
    m_previewdevice = null;
    m_p_shared_uv = null;
    m_pc = null;
    m_parentenabled = true;
    m_anglenames = string.Empty;
    m_destructed = false;
    m_hideheader = false;
    return;
    }

    private void DisposeManaged()
    {
    ReleaseResources();
    return;
    }

    private unsafe void ReleaseResources()
    {
    int layerIndex;
    int slaveIndex;
    IDisposable angles;
    IDisposable disposable;
    IDisposable group;
    IDisposable mapping;
    IDisposable image;
    ArrayList layers;
    IDisposable layerList;

    // Runs once; later calls are skipped.
    if (!m_destructed)
    {
    m_previewdevice = null;
    angles = usedangles as IDisposable;
    if (angles != null)
    {
    angles.Dispose();
    }
    disposable = m_projectanglelist as IDisposable;
    if (disposable != null)
    {
    disposable.Dispose();
    }
    m_pc = null;
    // Slaves are only unlinked, not disposed.
    slaveIndex = 0;
    if (0 < m_slaves.Count)
    {
    do
    {
    m_slaves[slaveIndex] = null;
    slaveIndex = slaveIndex + 1;
    }
    while (slaveIndex < m_slaves.Count);
    }
    m_slaves.Clear();
    layers = Layers;
    if (layers != null)
    {
    layerIndex = 0;
    if (0 < layers.Count)
    {
    do
    {
    // Children are matched by exact type. A child of any other type, such as ShadowLayer or a
    // subclass, is only removed from the list, not disposed.
    if (Layers[layerIndex].GetType() == typeof(ImageLayerGroup))
    {
    image = (ImageLayerGroup) Layers[layerIndex];
    if (image != null)
    {
    image.Dispose();
    }
    }
    else
    {
    if (Layers[layerIndex].GetType() == typeof(MappingLayerGroup))
    {
    mapping = (MappingLayerGroup) Layers[layerIndex];
    if (mapping != null)
    {
    mapping.Dispose();
    }
    }
    else
    {
    if (Layers[layerIndex].GetType() == typeof(LayerGroup))
    {
    group = (LayerGroup) Layers[layerIndex];
    if (group != null)
    {
    group.Dispose();
    }
    }
    else
    {
    if (Layers[layerIndex].GetType() == typeof(BoxLayer))
    {
    disposable = (BoxLayer) Layers[layerIndex];
    if (disposable != null)
    {
    disposable.Dispose();
    }
    }
    }
    }
    }
    // Each slot is nulled after its child is handled, and the list is cleared afterwards.
    Layers[layerIndex] = null;
    layerIndex = layerIndex + 1;
    }
    while (layerIndex < Layers.Count);
    }
    Layers.Clear();
    layerList = Layers as IDisposable;
    if (layerList != null)
    {
    layerList.Dispose();
    }
    }
    m_destructed = true;
    }
    return;
    }

    /// <summary>
    /// Comma-separated angle names, or empty or "all" for every angle. ParseAngles reads this, so a
    /// change has no effect until ParseAngles runs again.
    /// </summary>
    [XmlAttribute()]
    public string Angles
    {
    get
    {
    return m_anglenames;
    }
    set
    {
    m_anglenames = value;
    }
    }
    [XmlAttribute()]
    public string SelectedStyle
    {
    get
    {
    return m_stylename;
    }
    set
    {
    m_stylename = value;
    }
    }
    [XmlIgnore()]
    public List<Layer> Slaves
    {
    get
    {
    return m_slaves;
    }
    set
    {
    m_slaves = value;
    }
    }
    [XmlAttribute()]
    public  bool ParentEnabled
    {
    [return: MarshalAs(UnmanagedType.U1)]

    get
    {
    return m_parentenabled;
    }
    [param: MarshalAs(UnmanagedType.U1)]
    set
    {
    m_parentenabled = value;
    }
    }
    [XmlAttribute()]
    public  bool HideHeader
    {
    [return: MarshalAs(UnmanagedType.U1)]

    get
    {
    return m_hideheader;
    }
    [param: MarshalAs(UnmanagedType.U1)]
    set
    {
    m_hideheader = value;
    }
    }
    [XmlIgnore()]
    public string RootDir
    {
    get
    {
    return m_rootdir;
    }
    set
    {
    m_rootdir = value;
    }
    }
    [XmlIgnore()]
    public string ImageBase
    {
    get
    {
    return m_imagebase;
    }
    set
    {
    m_imagebase = value;
    }
    }
    [XmlAttribute()]
    public bool IsStyle
    {
    [return: MarshalAs(UnmanagedType.U1)]

    get
    {
    return m_isstyle;
    }
    [param: MarshalAs(UnmanagedType.U1)]
    set
    {
    m_isstyle = value;
    }
    }
    /// <summary>
    /// ReloadImages and ReloadImagesAngle do nothing until a non-null device has been set here.
    /// </summary>
    public unsafe void SetPreview(PreviewControl pc, device* previewdevice)
    {
    m_pc = pc;
    m_previewdevice = previewdevice;
    return;
    }

    /// <summary>
    /// Does nothing unless all three strings are non-empty and the angle name is found in the
    /// project list at an index within usedangles. m_p_shared_uv is stored even when nothing else
    /// happens.
    /// </summary>
    public unsafe void LoadImages(string imagebase, string rootdir, string anglename, image_access* p_shared_uv)
    {
    m_p_shared_uv = p_shared_uv;
    if (!(anglename == string.Empty))
    {
    if (!(rootdir == string.Empty))
    {
    if (!(imagebase == string.Empty))
    {
    int index;
    bool hidden;
    uint remaining;
    int imageCount;
    int mappingCount;
    int angleIndex;
    angleIndex = m_projectanglelist.IndexOf(anglename);
    if (angleIndex >= 0)
    {
    if (angleIndex < usedangles.Count)
    {
    // If this group is hidden in the angle and a preview control exists, children are not loaded,
    // but progress ticks are still reported: one per child layer of an image or mapping group, and
    // three per box layer. With no control, a hidden group's children load normally.
    hidden = false;
    if (!usedangles[angleIndex])
    {
    hidden = true;
    Debug.Print(DisplayName + " Not shown in " + anglename);
    }
    m_rootdir = rootdir;
    m_imagebase = imagebase;
    m_anglename = anglename;
    index = 0;
    if (0 < Layers.Count)
    {
    do
    {
    // Nested groups are always recursed into, because each one checks its own usedangles.
    if (typeof(LayerGroup) == Layers[index].GetType())
    {
    ((LayerGroup) Layers[index]).LoadImages(m_imagebase, m_rootdir, anglename, m_p_shared_uv);
    }
    else
    {
    int counter;
    if (typeof(ImageLayerGroup) == Layers[index].GetType())
    {
    if (hidden && (m_pc != null))
    {
    imageCount = ((ImageLayerGroup) Layers[index]).Layers.Count;
    if (0 < imageCount)
    {
    counter = imageCount;
    do
    {
    m_pc.LoadProgress();
    counter = counter - 1;
    }
    while ((uint) counter > 0u);
    }
    }
    else
    {
    ((ImageLayerGroup) Layers[index]).LoadImages(m_imagebase, anglename);
    }
    }
    else
    {
    if (typeof(MappingLayerGroup) == Layers[index].GetType())
    {
    if (hidden && (m_pc != null))
    {
    mappingCount = ((MappingLayerGroup) Layers[index]).Layers.Count;
    if (0 < mappingCount)
    {
    counter = mappingCount;
    do
    {
    m_pc.LoadProgress();
    counter = counter - 1;
    }
    while ((uint) counter > 0u);
    }
    }
    else
    {
    ((MappingLayerGroup) Layers[index]).LoadImages(m_imagebase, m_rootdir, anglename, m_p_shared_uv);
    }
    }
    else
    {
    if (typeof(BoxLayer) == Layers[index].GetType())
    {
    if (hidden && (m_pc != null))
    {
    remaining = 3u;
    do
    {
    m_pc.LoadProgress();
    remaining = remaining - 1u;
    }
    while (remaining > 0u);
    }
    else
    {
    ((BoxLayer) Layers[index]).LoadImages(m_imagebase, m_rootdir, anglename, m_p_shared_uv);
    }
    }
    }
    }
    }
    index = index + 1;
    }
    while (index < Layers.Count);
    }
    }
    }
    }
    }
    }
    return;
    }

    /// <summary>
    /// Repeats the last load and angle selection. It does nothing until LoadImages has stored a
    /// root directory and angle name and SetPreview has supplied a device.
    /// </summary>
    public unsafe void ReloadImages()
    {
    if (m_rootdir != string.Empty)
    {
    if (m_anglename != string.Empty)
    {
    if (m_previewdevice != null)
    {
    LoadImages(m_imagebase, m_rootdir, m_anglename, m_p_shared_uv);
    SelectAngle(m_anglename, m_angle);
    }
    }
    }
    return;
    }

    /// <summary>
    /// Image groups are skipped. A nested group is visited only if its usedangles entry at m_angle
    /// is true, which requires ParseAngles to have given it at least m_angle + 1 flags.
    /// </summary>
    public void ReloadProxies()
    {
    bool visible;
    int index;

    visible = true;
    index = 0;
    if (0 < Layers.Count)
    {
    do
    {
    if (typeof(MappingLayerGroup) == Layers[index].GetType())
    {
    ((MappingLayerGroup) Layers[index]).ReloadProxy();
    }
    else
    {
    if (typeof(LayerGroup) == Layers[index].GetType())
    {
    if (((LayerGroup) Layers[index]).usedangles[m_angle] == visible)
    {
    ((LayerGroup) Layers[index]).ReloadProxies();
    }
    }
    else
    {
    if (typeof(BoxLayer) == Layers[index].GetType())
    {
    ((BoxLayer) Layers[index]).ReloadProxy();
    }
    }
    }
    index = index + 1;
    }
    while (index < Layers.Count);
    }
    return;
    }

    /// <summary>
    /// The name and index must describe the same angle: the name is passed to the leaf layers, and
    /// the index decides which nested groups are visible. For angles [Front, Side] and a child with
    /// usedangles [true, false], SelectAngle("Side", 1) only logs that child.
    /// </summary>
    public void SelectAngle(string anglename, int angle)
    {
    bool visible;
    int index;

    visible = true;
    m_anglename = anglename;
    m_angle = angle;
    index = 0;
    if (0 < Layers.Count)
    {
    do
    {
    if (typeof(MappingLayerGroup) == Layers[index].GetType())
    {
    ((MappingLayerGroup) Layers[index]).SelectAngle(m_anglename);
    }
    else
    {
    if (typeof(ImageLayerGroup) == Layers[index].GetType())
    {
    ((ImageLayerGroup) Layers[index]).SelectAngle(m_anglename);
    }
    else
    {
    if (typeof(LayerGroup) == Layers[index].GetType())
    {
    if (((LayerGroup) Layers[index]).usedangles[m_angle] == visible)
    {
    ((LayerGroup) Layers[index]).SelectAngle(m_anglename, m_angle);
    }
    else
    {
    Debug.Print(((LayerGroup) Layers[index]).DisplayName + " Not shown in this angle");
    }
    }
    else
    {
    if (typeof(BoxLayer) == Layers[index].GetType())
    {
    ((BoxLayer) Layers[index]).SelectAngle(m_anglename);
    }
    }
    }
    }
    index = index + 1;
    }
    while (index < Layers.Count);
    }
    return;
    }

    /// <summary>
    /// Replaces the project list and rebuilds usedangles with one flag per entry of anglelist, then
    /// repeats this for every nested group.
    /// </summary>
    public void ParseAngles(List<string> anglelist)
    {
    int layerIndex;
    int nameIndex;
    int angleIndex;
    int allIndex;
    string[] names;
    bool found;
    char[] separators;
    IDisposable previous;

    previous = m_projectanglelist as IDisposable;
    if (previous != null)
    {
    previous.Dispose();
    }
    m_projectanglelist = anglelist;
    usedangles = new List<bool>();
    // Empty, or "all" in any letter case, marks every angle as used.
    if (!(m_anglenames == string.Empty) && !(m_anglenames.ToLower() == "all"))
    {
    separators = new char[1];
    separators[0] = ',';
    names = m_anglenames.Split(separators);
    angleIndex = 0;
    if (0 < anglelist.Count)
    {
    do
    {
    found = false;
    nameIndex = 0;
    if (0 < names.Length)
    {
    do
    {
    // Names compare exactly and case-sensitively with no trimming, so "Front, Top" yields " Top",
    // which does not match "Top". For Angles "Front,Top" and anglelist [Front, Side, Top],
    // usedangles becomes [true, false, true].
    if (names[nameIndex] == anglelist[angleIndex])
    {
    found = true;
    usedangles.Add(true);
    }
    nameIndex = nameIndex + 1;
    }
    while (nameIndex < names.Length);
    }
    if (!found)
    {
    usedangles.Add(false);
    }
    angleIndex = angleIndex + 1;
    }
    while (angleIndex < anglelist.Count);
    }
    }
    else
    {
    allIndex = 0;
    if (0 < anglelist.Count)
    {
    do
    {
    usedangles.Add(true);
    allIndex = allIndex + 1;
    }
    while (allIndex < anglelist.Count);
    }
    }
    // Every nested group receives the same list object, so the whole tree shares one project angle
    // list.
    layerIndex = 0;
    if (0 < Layers.Count)
    {
    do
    {
    if (typeof(LayerGroup) == Layers[layerIndex].GetType())
    {
    ((LayerGroup) Layers[layerIndex]).ParseAngles(anglelist);
    }
    layerIndex = layerIndex + 1;
    }
    while (layerIndex < Layers.Count);
    }
    return;
    }

    /// <summary>
    /// Leaf layers get the amount through their Highlight property; nested groups recurse only when
    /// shown in the current angle.
    /// </summary>
    public void Highlight(double amt)
    {
    bool visible;
    int index;

    visible = true;
    index = 0;
    if (0 < Layers.Count)
    {
    do
    {
    if (typeof(MappingLayerGroup) == Layers[index].GetType())
    {
    ((MappingLayerGroup) Layers[index]).Highlight = amt;
    }
    else
    {
    if (typeof(ImageLayerGroup) == Layers[index].GetType())
    {
    ((ImageLayerGroup) Layers[index]).Highlight = amt;
    }
    else
    {
    if (typeof(BoxLayer) == Layers[index].GetType())
    {
    ((BoxLayer) Layers[index]).Highlight = amt;
    }
    else
    {
    if (typeof(LayerGroup) == Layers[index].GetType() && ((LayerGroup) Layers[index]).usedangles[m_angle] == visible)
    {
    ((LayerGroup) Layers[index]).Highlight(amt);
    }
    }
    }
    }
    index = index + 1;
    }
    while (index < Layers.Count);
    }
    return;
    }

    /// <summary>
    /// Only updates this group's flag; children are not touched.
    /// </summary>
    public void SyncParentEnabled([MarshalAs(UnmanagedType.U1)] bool parentenable)
    {
    m_parentenabled = parentenable;
    return;
    }

    /// <summary>
    /// The name and index are stored before the guards, so later SelectAngle and ReattachLayers
    /// calls use them even when no reload happens.
    /// </summary>
    public unsafe void ReloadImagesAngle(int angle, string name)
    {
    m_anglename = name;
    m_angle = angle;
    if (m_rootdir != string.Empty)
    {
    if (m_anglename != string.Empty)
    {
    if (m_previewdevice != null)
    {
    LoadImages(m_imagebase, m_rootdir, name, m_p_shared_uv);
    SelectAngle(m_anglename, m_angle);
    }
    }
    }
    return;
    }

    /// <summary>
    /// Re-applies the stored angle to all children without reloading images.
    /// </summary>
    public void ReattachLayers()
    {
    SelectAngle(m_anglename, m_angle);
    return;
    }

	/// <summary>
	/// Both branches end in ReleaseResources. The finally block ensures the base Layer is disposed
	/// even if disposing the children throws.
	/// </summary>
	[HandleProcessCorruptedStateExceptions]protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {

    if (disposing)
    {
    try
    {
    DisposeManaged();
    }
    finally
    {
    base.Dispose(true);
    }
    }
    else
    {
    try
    {
    ReleaseResources();
    }
    finally
    {
    base.Dispose(false);
    }
    }
    return;
    }


    }

}
