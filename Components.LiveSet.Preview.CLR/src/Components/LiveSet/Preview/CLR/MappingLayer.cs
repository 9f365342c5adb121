/*
 * Holds the settings of a UV mapping layer: crop edges, aspect ratio, video input, flags, a UV
 * image file name and a pointer to a native layer.mapping. LoadImages either loads the UV image
 * from disk into a croppedimage or, for one reserved file name, marks the layer to use a shared UV
 * image passed in by the caller. Cleanup disposes the UV image and finalizes and deletes the
 * native layer, all of it once.
 */
namespace Components.LiveSet.Preview.CLR
{
  using System;
  using System.Windows.Forms;
  using System.Xml.Serialization;
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;
  using System.Xml;
  using System.Security;

  using FrameWork.Data.Switcher;

  using Components.LiveSet.Preview.layer;

  using System.Timers;

  // -------------------------------------------------------------------------
  // MappingLayer class
  // -------------------------------------------------------------------------
  [Serializable]
  public class MappingLayer : Layer
  {
    // ----------------- Private data
    unsafe private layer.mapping* m_mappinglayer;
    private croppedimage m_uvfile;
    /// <summary>
    /// Saved on every LoadImages call, even when the rest of the method is skipped.
    /// </summary>
    unsafe private image_access* m_p_shared_uv;
    /// <summary>
    /// True when the reserved file name selects the shared UV image instead of m_uvfile.
    /// </summary>
    private bool m_use_shared_uv;
    private String m_uvimagename;
    private float m_aspectratio;
    private double m_fade;
    private double m_alpha;
    private int m_input;
    private float m_cropleft;
    private float m_croptop;
    private float m_cropright;
    private float m_cropbottom;
    private bool m_allowvideo;
    private bool m_additive;
    private bool m_destructed;

    // ----------------- IDISPOSE INTERFACE
    private void _Dispose()
    {
      this._Finalize();
    }
    private unsafe void _Finalize()
    {
      if (!m_destructed)
      {
        // Perform the cleanup
        {
          if (m_uvfile != null)
          {
            m_uvfile.Dispose();
          }
          m_uvfile = null;

          layer.mapping* Local_1 = m_mappinglayer;
          if (Local_1 != null)
          {
            NativeMethods.finalize( Local_1 );
            NativeMethods.delete( Local_1, 320UL );
          }
          m_mappinglayer = null;
          m_destructed = true;
        }
      }
    }

    [XmlAttribute]
    public Single AspectRatio
    {
      get 
      {
        return m_aspectratio;
      }
      set 
      {
        m_aspectratio = value;
      }

    }

    /// <summary>
    /// The four crop edges are stored as floats and exposed as read-only doubles; this class has no
    /// setter for them.
    /// </summary>
    [XmlAttribute]
    public Double CropLeft
    {
      get 
      {
        return m_cropleft;
      }
    }


    [XmlAttribute]
    public Double CropTop
    {
      get 
      {
        return m_croptop;
      }
    }


    [XmlAttribute]
    public Double CropRight
    {
      get 
      {
        return m_cropright;
      }
    }


    [XmlAttribute]
    public Double CropBottom
    {
      get 
      {
        return m_cropbottom;
      }
    }


    [XmlAttribute]
    public String FileName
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

    [XmlIgnore]
    public Double Fade
    {
      get 
      {
        return m_fade;
      }
    }

    [XmlAttribute]
    public Int32 VideoInput
    {
      get 
      {
        return m_input;
      }
    }


    [XmlAttribute]
    public Boolean AllowVideo
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get 
      {
        return m_allowvideo;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set 
      {
        m_allowvideo = value;
      }

    }

    [XmlAttribute]
    public Double Alpha
    {
      get 
      {
        return m_alpha;
      }

    }

    /// <summary>
    /// The shared pointer is saved before any check, so a call with empty arguments still replaces
    /// it. Otherwise any earlier UV image is disposed in both branches. Because FileName is
    /// lower-cased before the comparison, "Mapping Layer.DDS" also selects the shared image and no
    /// file is read. Any other name loads RootDir\FileName into a new croppedimage.
    /// </summary>
    unsafe public void LoadImages( String RootDir, image_access* p_shared_uv)
    {
      m_p_shared_uv = p_shared_uv;
      if (RootDir != String.Empty && m_uvimagename != String.Empty)
      {
        if (m_uvfile != null)
        {
          m_uvfile.Dispose();
        }
        m_uvfile = null;

        // m_use_shared_uv is set only inside this branch, so empty arguments leave its previous
        // value.
        if (m_uvimagename.ToLower() == "mapping layer.dds" )
        {
            m_use_shared_uv = true;
        }
        else
        {
            m_use_shared_uv = false;

            String Local_1 = (RootDir + "\\") + m_uvimagename;
            m_uvfile = new croppedimage();
            m_uvfile.load(Local_1);
        }

      }
    }
    // ----------------- IDISPOSABLE INTERFACE
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose( [MarshalAs(UnmanagedType.U1)] Boolean A_0 )
    {
      // True comes from Dispose() and false from the finalizer; both run _Finalize, and the
      // finally block still disposes the base Layer if cleanup throws.
      if (A_0)
      {
        try
        {
          this._Dispose();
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
          this._Finalize();
        }
        finally
        {
          base.Dispose(false);
        }
      }
    }

  }
}
