/*
 * Wraps one image layer as a serializable Layer that holds a file name, a loaded croppedimage and
 * a pointer to a native layer.image, and forwards colour-correction properties to that native
 * object. FileName is set first, as an XML attribute, and LoadImages then builds the full path
 * from a folder and replaces any image loaded before. Every procamp setter reaches native code
 * only while ColorCorrect is true, while the getters always read the native values. Dispose(bool)
 * sends both the disposing and the finalizing path into _Finalize, which releases the image and
 * the native layer once and then lets the base Layer clean up.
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
  // ImageLayer class
  // -------------------------------------------------------------------------
  [Serializable]
  public class ImageLayer : Layer
  {
    // ----------------- Private data
    unsafe private layer.image* m_imagelayer;
    private croppedimage m_imagefile;
    private string m_imagename;
    private double m_fade;
    private double m_alpha;
    private bool m_colorcorrect;
    /// <summary>
    /// Set once cleanup has run, so later Dispose or finalizer calls skip the release steps.
    /// </summary>
    private bool m_destructed;

    // ----------------- IDISPOSE INTERFACE
    private void _Dispose()
    {
      this._Finalize();
    }
    /// <summary>
    /// Disposes the loaded image, then finalizes and deletes the native layer if one is held, and
    /// nulls both references before marking the object destructed.
    /// </summary>
    private unsafe void _Finalize()
    {
      if (!m_destructed)
      {
        // Perform the cleanup
        {
          if (m_imagefile != null)
          {
            m_imagefile.Dispose();
          }
          m_imagefile = null;

          // The pointer is copied to a local, passed to finalize and then to delete in that order,
          // and only after that is the field cleared.
          layer.image* Local_1 = m_imagelayer;
          if (Local_1 != null)
          {
            NativeMethods.finalize( Local_1 );
            NativeMethods.delete( Local_1, 264UL );
          }
          m_imagelayer = null;
          m_destructed = true;
        }
      }
    }

    [XmlAttribute]
    public String FileName
    {
      get 
      {
        return m_imagename;
      }
      set 
      {
        m_imagename = value;
      }

    }

    [XmlAttribute]
    public Boolean ColorCorrect
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get 
      {
        return m_colorcorrect;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set 
      {
        m_colorcorrect = value;
      }

    }

    [XmlIgnore]
    public Double Fade
    {
      get 
      {
        return m_fade;
      }
      set 
      {
        m_fade = value;
      }
    }

    /// <summary>
    /// Returns the stored m_alpha; this class declares no setter for it.
    /// </summary>
    [XmlAttribute]
    public Double Alpha
    {
      get 
      {
        return m_alpha;
      }

    }

    /// <summary>
    /// Casts the native layer to input_settings_procamp_type* and converts between double and
    /// float. When ColorCorrect is false the setter does nothing, so the value is dropped rather
    /// than kept for later. Every procamp property below follows the same pattern.
    /// </summary>
    [XmlIgnore]
    unsafe public Double Contrast
    {
      get 
      {
        return (double)NativeMethods.contrast( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        if (m_colorcorrect)
        {
          NativeMethods.setcontrast( (input_settings_procamp_type*)m_imagelayer, (Single)value );
        }
      }

    }

    [XmlIgnore]
    unsafe public Double ContrastMid
    {
      get 
      {
        return (double)NativeMethods.contrastmid( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        if (m_colorcorrect)
        {
          NativeMethods.setcontrastmid( (input_settings_procamp_type*)m_imagelayer, (Single)value );
        }
      }

    }

    [XmlIgnore]
    unsafe public Double Brightness
    {
      get 
      {
        return (double)NativeMethods.brightness( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        if (m_colorcorrect)
        {
          NativeMethods.setbrightness( (input_settings_procamp_type*)m_imagelayer, (Single)value );
        }
      }

    }

    [XmlIgnore]
    unsafe public Double Saturation
    {
      get 
      {
        return (double)NativeMethods.saturation( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        if (m_colorcorrect)
        {
          NativeMethods.setsaturation( (input_settings_procamp_type*)m_imagelayer, (Single)value );
        }
      }

    }

    [XmlIgnore]
    unsafe public Double Hue
    {
      get 
      {
        return (double)NativeMethods.hue( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        if (m_colorcorrect)
        {
          NativeMethods.sethue( (input_settings_procamp_type*)m_imagelayer, (Single)value );
        }
      }

    }

    [XmlIgnore]
    unsafe public Double UOffset
    {
      get 
      {
        return (double)NativeMethods.uoffset( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        if (m_colorcorrect)
        {
          NativeMethods.setuoffset( (input_settings_procamp_type*)m_imagelayer, (Single)value );
        }
      }

    }

    [XmlIgnore]
    unsafe public Double VOffset
    {
      get 
      {
        return (double)NativeMethods.voffset( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        if (m_colorcorrect)
        {
          NativeMethods.setvoffset( (input_settings_procamp_type*)m_imagelayer, (Single)value );
        }
      }

    }

    [XmlIgnore]
    unsafe public Double UGain
    {
      get 
      {
        return (double)NativeMethods.ugain( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        if (m_colorcorrect)
        {
          NativeMethods.setugain( (input_settings_procamp_type*)m_imagelayer, (Single)value );
        }
      }

    }

    /// <summary>
    /// Like the other setters, this narrows the value to Single before the native call, so 0.1 is
    /// stored as roughly 0.100000001.
    /// </summary>
    [XmlIgnore]
    unsafe public Double VGain
    {
      get 
      {
        return (double)NativeMethods.vgain( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        if (m_colorcorrect)
        {
          NativeMethods.setvgain( (input_settings_procamp_type*)m_imagelayer, (Single)value );
        }
      }

    }


    /// <summary>
    /// Does nothing if either RootDir or FileName is empty. Otherwise it joins them with a
    /// backslash, so "C:\imgs" and "a.dds" give "C:\imgs\a.dds", and loads that path into a new
    /// croppedimage.
    /// </summary>
    public void LoadImages(String RootDir)
    {
      {
        if (RootDir != String.Empty && m_imagename != String.Empty)
        {
          // The old image is disposed before the new one is created. If load throws, m_imagefile
          // still refers to the new croppedimage, not the old one.
          if (m_imagefile != null)
          {
            m_imagefile.Dispose();
          }
           m_imagefile = null;

           String Local_2 = (RootDir + "\\") + m_imagename;
           m_imagefile = new croppedimage();
           m_imagefile.load(Local_2);

        }

      }
    }
    // ----------------- IDISPOSABLE INTERFACE
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose( [MarshalAs(UnmanagedType.U1)] Boolean A_0 )
    {
      // True comes from Dispose() and false from the finalizer. Both run the same guarded cleanup,
      // and the finally block disposes the base Layer even if cleanup throws.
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
