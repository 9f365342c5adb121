/*
 * Models a box-shaped preview layer built from three MappingLayerEx sub-layers (video, frame and
 * back), along with the native bitmaps and render resources it holds for them. Most public
 * properties are XML attributes. Transform setters write each value to all three sub-layers. Crop
 * goes to the video and back layers only, colour settings to the frame layer only, and video input
 * to the video layer only. The preview control and device come in through SetPreview and are only
 * referenced. Disposal goes through ReleaseResources, which does its work at most once.
 */
namespace Components.LiveSet.Preview.CLR
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Xml;
    using System.Xml.Serialization;
    using FrameWork;
    using FrameWork.Bitmaps;
    using FrameWork.OpenGL;
    using FrameWork.OpenGL.resource;


    [Serializable()]
    public class BoxLayer : Layer
    {
    /// <summary>
    /// Device pointer supplied by SetPreview; ReleaseResources clears it without freeing it.
    /// </summary>
    private unsafe device* m_previewdevice;
    private unsafe image_access* m_p_shared_uv;
    private string m_angle;
    private PreviewControl m_pc;
    private string m_imagebase;
    private string m_uvimagename;
    /// <summary>
    /// The three sub-layers are created in the constructor and disposed by ReleaseResources. Most
    /// accessors use them without a null check; Keyable is the exception.
    /// </summary>
    private MappingLayerEx m_framelayer;
    private MappingLayerEx m_videolayer;
    private MappingLayerEx m_backlayer;
    private string m_loadedvideoproxy;
    private string m_loadedframeproxy;
    private string m_loadedbackproxy;
    private bool m_lastkeyable;
    /// <summary>
    /// Fallback keying flag. The setter always updates it, but the Keyable getter returns it only
    /// when the video layer is null.
    /// </summary>
    private bool m_keyable;
    private string m_videoname;
    private string m_framename;
    private string m_backname;
    /// <summary>
    /// Native bitmaps and render resources for the sub-layers. ReleaseResources releases each
    /// non-null one through Module1 and then sets the field to null.
    /// </summary>
    private unsafe NativeBitmap* m_videobmp;
    private unsafe NativeBitmap* m_framebmp;
    private unsafe NativeBitmap* m_backbmp;
    private unsafe resource* m_videorsc;
    private unsafe resource* m_framersc;
    private unsafe resource* m_backrsc;
    /// <summary>
    /// Crop edges are kept here as well as pushed to the sub-layers. The crop getters read these
    /// fields rather than a sub-layer, and the frame layer is not cropped.
    /// </summary>
    private float m_cropleft;
    private float m_croptop;
    private float m_cropright;
    private float m_cropbottom;
    /// <summary>
    /// Set once ReleaseResources has done its work, so later Dispose calls change nothing.
    /// </summary>
    private bool m_destructed;
    private bool m_lock_aspect;

    public unsafe BoxLayer()
    	: base()
    {
    m_previewdevice = null;
    m_p_shared_uv = null;
    m_angle = string.Empty;
    m_pc = null;
    m_imagebase = string.Empty;
    m_uvimagename = string.Empty;
    m_framelayer = new MappingLayerEx();
    m_videolayer = new MappingLayerEx();
    m_backlayer = new MappingLayerEx();
    m_loadedvideoproxy = string.Empty;
    m_loadedframeproxy = string.Empty;
    m_loadedbackproxy = string.Empty;
    m_lastkeyable = false;
    m_keyable = false;
    m_videoname = string.Empty;
    m_framename = string.Empty;
    m_backname = string.Empty;
    m_videobmp = null;
    m_framebmp = null;
    m_backbmp = null;
    m_videorsc = null;
    m_framersc = null;
    m_backrsc = null;
    // The default crop covers the whole image: left and top at 0, right and bottom at 1.
    m_cropleft = 0f;
    m_croptop = 0f;
    m_cropright = 1f;
    m_cropbottom = 1f;
    m_destructed = false;
    m_lock_aspect = true;
    return;
    }

    /// <summary>
    /// Managed-disposal path; it does the same work as the Dispose(false) path by delegating to
    /// ReleaseResources.
    /// </summary>
    private void DisposeManaged()
    {
    ReleaseResources();
    return;
    }

    private unsafe void ReleaseResources()
    {
    NativeBitmap* bitmap;
    resource* rsc;

    // The m_destructed guard makes repeated calls harmless, because a second call skips every
    // step.
    if (!m_destructed)
    {
    // The preview device and control are only dropped here, not freed.
    m_previewdevice = null;
    m_pc = null;
    bitmap = m_videobmp;
    if (bitmap != null)
    {
    // Each bitmap goes through Module1.mlu before Module1.delete. Nulling the field afterwards
    // means a repeated release cannot touch a freed pointer.
    Module1.mlu(bitmap);
    Module1.delete(bitmap, 24uL);
    }
    m_videobmp = null;
    bitmap = m_framebmp;
    if (bitmap != null)
    {
    Module1.mlu(bitmap);
    Module1.delete(bitmap, 24uL);
    }
    m_framebmp = null;
    bitmap = m_backbmp;
    if (bitmap != null)
    {
    Module1.mlu(bitmap);
    Module1.delete(bitmap, 24uL);
    }
    m_backbmp = null;
    rsc = m_videorsc;
    if (rsc != null)
    {
    // Resources follow the same pattern, with Module1.mmd before deletion.
    Module1.mmd(rsc);
    Module1.delete(rsc, 24uL);
    }
    m_videorsc = null;
    rsc = m_framersc;
    if (rsc != null)
    {
    Module1.mmd(rsc);
    Module1.delete(rsc, 24uL);
    }
    m_framersc = null;
    rsc = m_backrsc;
    if (rsc != null)
    {
    Module1.mmd(rsc);
    Module1.delete(rsc, 24uL);
    }
    m_backrsc = null;
    IDisposable videolayer;
    IDisposable framelayer;
    IDisposable backlayer;
    // The sub-layers are disposed after the native objects. Their fields are not nulled, so
    // Keyable still reads the disposed video layer afterwards.
    videolayer = m_videolayer;
    if (videolayer != null)
    {
    videolayer.Dispose();
    }
    framelayer = m_framelayer;
    if (framelayer != null)
    {
    framelayer.Dispose();
    }
    backlayer = m_backlayer;
    if (backlayer != null)
    {
    backlayer.Dispose();
    }
    m_destructed = true;
    }
    return;
    }

    /// <summary>
    /// Read from the video layer but written to all three sub-layers, so the three stay equal as
    /// long as writes go through this setter.
    /// </summary>
    [XmlAttribute()]
    public float AspectRatio
    {
    get
    {
    return m_videolayer.AspectRatio;
    }
    set
    {
    m_backlayer.AspectRatio = value;
    m_videolayer.AspectRatio = value;
    m_framelayer.AspectRatio = value;
    }
    }
    /// <summary>
    /// Each transform setter writes the same value to the back, video and frame layers, and the
    /// getter reads one of them (the frame layer here).
    /// </summary>
    [XmlAttribute()]
    public double SizeX
    {
    get
    {
    return m_framelayer.SizeX;
    }
    set
    {
    m_backlayer.SizeX = value;
    m_videolayer.SizeX = value;
    m_framelayer.SizeX = value;
    }
    }
    [XmlAttribute()]
    public double SizeY
    {
    get
    {
    return m_framelayer.SizeY;
    }
    set
    {
    m_backlayer.SizeY = value;
    m_videolayer.SizeY = value;
    m_framelayer.SizeY = value;
    }
    }
    [XmlAttribute()]
    public double PositionX
    {
    get
    {
    return m_framelayer.PositionX;
    }
    set
    {
    m_backlayer.PositionX = value;
    m_videolayer.PositionX = value;
    m_framelayer.PositionX = value;
    }
    }
    /// <summary>
    /// Unlike most transform getters, this one reads the video layer. It matches the frame layer as
    /// long as all writes go through these setters.
    /// </summary>
    [XmlAttribute()]
    public double PositionY
    {
    get
    {
    return m_videolayer.PositionY;
    }
    set
    {
    m_backlayer.PositionY = value;
    m_videolayer.PositionY = value;
    m_framelayer.PositionY = value;
    }
    }
    [XmlAttribute()]
    public double RotationX
    {
    get
    {
    return m_framelayer.RotationX;
    }
    set
    {
    m_backlayer.RotationX = value;
    m_videolayer.RotationX = value;
    m_framelayer.RotationX = value;
    }
    }
    [XmlAttribute()]
    public double RotationY
    {
    get
    {
    return m_framelayer.RotationY;
    }
    set
    {
    m_backlayer.RotationY = value;
    m_videolayer.RotationY = value;
    m_framelayer.RotationY = value;
    }
    }
    [XmlAttribute()]
    public double RotationZ
    {
    get
    {
    return m_framelayer.RotationZ;
    }
    set
    {
    m_backlayer.RotationZ = value;
    m_videolayer.RotationZ = value;
    m_framelayer.RotationZ = value;
    }
    }
    /// <summary>
    /// The double is narrowed to float before storing, so the getter returns the float: setting 0.1
    /// reads back as 0.10000000149011612. The crop is applied to the video and back layers only.
    /// </summary>
    [XmlAttribute()]
    public double CropLeft
    {
    get
    {
    return m_cropleft;
    }
    set
    {
    float crop;
    crop = (float) value;
    m_cropleft = crop;
    m_videolayer.CropLeft = crop;
    m_backlayer.CropLeft = m_cropleft;
    }
    }
    [XmlAttribute()]
    public double CropTop
    {
    get
    {
    return m_croptop;
    }
    set
    {
    float crop;
    crop = (float) value;
    m_croptop = crop;
    m_videolayer.CropTop = crop;
    m_backlayer.CropTop = m_croptop;
    }
    }
    [XmlAttribute()]
    public double CropRight
    {
    get
    {
    return m_cropright;
    }
    set
    {
    float crop;
    crop = (float) value;
    m_cropright = crop;
    m_videolayer.CropRight = crop;
    m_backlayer.CropRight = m_cropright;
    }
    }
    [XmlAttribute()]
    public double CropBottom
    {
    get
    {
    return m_cropbottom;
    }
    set
    {
    float crop;
    crop = (float) value;
    m_cropbottom = crop;
    m_videolayer.CropBottom = crop;
    m_backlayer.CropBottom = m_cropbottom;
    }
    }
    /// <summary>
    /// Setting a name only stores it; nothing is loaded at that point.
    /// </summary>
    [XmlAttribute()]
    public string ProxyName
    {
    get
    {
    return m_videoname;
    }
    set
    {
    m_videoname = value;
    }
    }
    [XmlAttribute()]
    public string FrameName
    {
    get
    {
    return m_framename;
    }
    set
    {
    m_framename = value;
    }
    }
    [XmlAttribute()]
    public string BackName
    {
    get
    {
    return m_backname;
    }
    set
    {
    m_backname = value;
    }
    }
    [XmlAttribute()]
    public string UVName
    {
    get
    {
    return m_uvimagename;
    }
    set
    {
    m_uvimagename = value;
    }
    }
    /// <summary>
    /// Excluded from XML, so it has to be set again after deserialization.
    /// </summary>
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
    /// <summary>
    /// Applies to the video layer only.
    /// </summary>
    [XmlAttribute()]
    public int VideoInput
    {
    get
    {
    return m_videolayer.VideoInput;
    }
    set
    {
    m_videolayer.VideoInput = value;
    }
    }
    /// <summary>
    /// The colour adjustments from here through VGain act on the frame layer only.
    /// </summary>
    [XmlAttribute()]
    public double Contrast
    {
    get
    {
    return m_framelayer.Contrast;
    }
    set
    {
    m_framelayer.Contrast = value;
    }
    }
    [XmlAttribute()]
    public double ContrastMid
    {
    get
    {
    return m_framelayer.Contrast;
    }
    set
    {
    m_framelayer.Contrast = (float) value;
    }
    }
    [XmlAttribute()]
    public double Brightness
    {
    get
    {
    return m_framelayer.Brightness;
    }
    set
    {
    m_framelayer.Brightness = value;
    }
    }
    [XmlAttribute()]
    public double Saturation
    {
    get
    {
    return m_framelayer.Saturation;
    }
    set
    {
    m_framelayer.Saturation = value;
    }
    }
    [XmlAttribute()]
    public double Hue
    {
    get
    {
    return m_framelayer.Hue;
    }
    set
    {
    m_framelayer.Hue = value;
    }
    }
    [XmlAttribute()]
    public double UOffset
    {
    get
    {
    return m_framelayer.UOffset;
    }
    set
    {
    m_framelayer.UOffset = value;
    }
    }
    [XmlAttribute()]
    public double VOffset
    {
    get
    {
    return m_framelayer.VOffset;
    }
    set
    {
    m_framelayer.VOffset = value;
    }
    }
    [XmlAttribute()]
    public double UGain
    {
    get
    {
    return m_framelayer.UGain;
    }
    set
    {
    m_framelayer.UGain = value;
    }
    }
    [XmlAttribute()]
    public double VGain
    {
    get
    {
    return m_framelayer.VGain;
    }
    set
    {
    m_framelayer.VGain = value;
    }
    }
    /// <summary>
    /// The getter prefers the video layer's own flag and falls back to m_keyable only when there is
    /// no video layer.
    /// </summary>
    [XmlAttribute()]
    public  bool Keyable
    {
    [return: MarshalAs(UnmanagedType.U1)]

    get
    {
    MappingLayerEx videolayer;
    videolayer = m_videolayer;
    if (videolayer != null)
    {
    return videolayer.Keyable;
    }
    return m_keyable;
    }
    [param: MarshalAs(UnmanagedType.U1)]
    set
    {
    MappingLayerEx videolayer;
    m_keyable = value;
    videolayer = m_videolayer;
    if (videolayer != null)
    {
    videolayer.Keyable = value;
    }
    }
    }
    /// <summary>
    /// The setter only stores the flag; it does not change AspectRatio or any sub-layer.
    /// </summary>
    [XmlAttribute()]
    public bool LockAspect
    {
    [return: MarshalAs(UnmanagedType.U1)]

    get
    {
    return m_lock_aspect;
    }
    [param: MarshalAs(UnmanagedType.U1)]
    set
    {
    m_lock_aspect = value;
    }
    }
    /// <summary>
    /// Not serialized. The setter writes all three sub-layers, and the getter reads the frame
    /// layer.
    /// </summary>
    [XmlIgnore()]
    public double Fade
    {
    get
    {
    return m_framelayer.Fade;
    }
    set
    {
    m_videolayer.Fade = value;
    m_framelayer.Fade = value;
    m_backlayer.Fade = value;
    }
    }
    /// <summary>
    /// Stores references only; ReleaseResources later clears both without freeing them.
    /// </summary>
    public unsafe void SetPreview(PreviewControl pc, device* previewdevice)
    {
    m_pc = pc;
    m_previewdevice = previewdevice;
    return;
    }

	/// <summary>
	/// Both branches do the same release. The finally block ensures the base Layer is disposed even
	/// if releasing throws, and the attribute lets this method handle corrupted-state exceptions.
	/// </summary>
	[HandleProcessCorruptedStateExceptions]protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {

    if (disposing)
    {
    try
    {
    ReleaseResources();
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
