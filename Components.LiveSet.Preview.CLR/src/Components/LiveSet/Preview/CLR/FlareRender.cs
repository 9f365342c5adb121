/*
 * Wraps a native lens-flare renderer and carries a manual reference count that FlareLayer raises
 * and lowers. The count is only bookkeeping: nothing here acts when it reaches zero. The native
 * renderer is freed only by dump_resources_now, not by Dispose.
 */
namespace Components.LiveSet.Preview.CLR
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;
    using FrameWork;


    [Serializable()]
    public class FlareRender : IDisposable
    {
    private unsafe lens_flare_render* m_p_flarerender;
    private int m_ref_count;
    private bool m_destructed;

    private void DisposeManaged()
    {
    return;
    }

    private void ReleaseResources()
    {
    return;
    }

    /// <summary>
    /// Reports an error when no native renderer exists, so a renderer that was dumped or never
    /// created counts as failed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool error()
    {
    bool result;
    lens_flare_render* render;

    render = m_p_flarerender;
    if (render != null)
    {
    result = Module1.mmg(render);
    }
    else
    {
    result = true;
    }
    return result;
    }

    public int ref_count()
    {
    return m_ref_count;
    }

    public void add_ref()
    {
    m_ref_count = m_ref_count + 1;
    return;
    }

    /// <summary>
    /// The counter has no lower bound; removing more references than were added makes it negative.
    /// </summary>
    public void remove_ref()
    {
    m_ref_count = m_ref_count - 1;
    return;
    }

    /// <summary>
    /// Frees the native renderer through Module1 and nulls the pointer. After this, error() returns
    /// true and GetUnmanagedPointer returns null.
    /// </summary>
    public unsafe void dump_resources_now()
    {
    lens_flare_render* render;

    render = m_p_flarerender;
    if (render != null)
    {
    Module1.mnw(render);
    Module1.delete(render, 88uL);
    }
    m_p_flarerender = null;
    }

    public unsafe lens_flare_render* GetUnmanagedPointer()
    {
    return m_p_flarerender;
    }

	[HandleProcessCorruptedStateExceptions]protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {

    if (disposing)
    {
    DisposeManaged();
    }
    else
    {
    ReleaseResources();
    }
    return;
    }

    public void Dispose()
    {
    Dispose(true);
    GC.SuppressFinalize(this);
    return;
    }


    }

}
