/*
 * Holds a lens-flare description through a native pointer, plus a file name and a shared
 * FlareRender whose manual reference count it maintains. SetFlareRender swaps renderers, dropping
 * a reference on the old one and taking one on the new. ReleaseResources runs once: it gives back
 * the held reference and deletes the description.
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
    using Components.LiveSet.Preview.layer;


    [Serializable()]
    public class FlareLayer : Layer
    {
    private unsafe lens_flare_desc* m_p_flarelayer;
    private string m_filename;
    /// <summary>
    /// Shared renderer; this layer holds one reference on it while the field is set.
    /// </summary>
    private FlareRender m_p_flare_render;
    private bool m_destructed;

    private void DisposeManaged()
    {
    ReleaseResources();
    return;
    }

    private unsafe void ReleaseResources()
    {

    // Guarded so the reference is returned and the description deleted only on the first call.
    if (!m_destructed)
    {
    FlareRender render;

    render = m_p_flare_render;
    if (render != null)
    {
    // Gives back the reference taken in SetFlareRender before the renderer is forgotten.
    render.remove_ref();
    }
    m_p_flare_render = null;
    Module1.delete(m_p_flarelayer, 32uL);
    m_p_flarelayer = null;
    m_destructed = true;
    }
    return;
    }

    [XmlAttribute()]
    public string Filename
    {
    get
    {
    return m_filename;
    }
    set
    {
    m_filename = value;
    }
    }
    /// <summary>
    /// The old renderer loses its reference before the new one gains one. Passing the current
    /// renderer again leaves its count unchanged: 1 goes to 0 and back to 1.
    /// </summary>
    public void SetFlareRender(FlareRender fr)
    {
    FlareRender previous;
    previous = m_p_flare_render;
    if (previous != null)
    {
    previous.remove_ref();
    }
    m_p_flare_render = fr;
    if (fr != null)
    {
    fr.add_ref();
    }
    return;
    }

    /// <summary>
    /// Does nothing; an angle change has no effect on this layer.
    /// </summary>
    public void SelectAngle()
    {
    return;
    }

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
