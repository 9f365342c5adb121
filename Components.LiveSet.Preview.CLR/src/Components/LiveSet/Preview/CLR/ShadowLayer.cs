/*
 * Represents a shadow image layer built like ImageLayer: a file name, a loaded croppedimage, a
 * native layer.image pointer, and fade and alpha values. Its procamp properties read and write the
 * native layer directly, with no ColorCorrect gate. Unlike ImageLayer's, they are XML attributes,
 * so serializing the layer calls the native getters. LoadImages replaces the image from
 * RootDir\FileName, and Dispose sends both paths through one guarded cleanup.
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
  // ShadowLayer class
  // -------------------------------------------------------------------------
  [Serializable]
  public class ShadowLayer : Layer
  {
    // ----------------- Private data
    unsafe private layer.image* m_imagelayer;
    private croppedimage m_imagefile;
    private string m_imagename;
    private double m_fade;
    private double m_alpha;
    /// <summary>
    /// Guards _Finalize, so a second Dispose or a finalizer run after Dispose does nothing.
    /// </summary>
    private bool m_destructed;

    // ----------------- IDISPOSE INTERFACE
    private void _Dispose()
    {
      this._Finalize();
    }
    /// <summary>
    /// Disposes the image, then finalizes and deletes the native layer if one is held, nulls both
    /// fields and marks the object destructed.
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

          // The pointer goes to finalize and then to delete, in that order, and only then is the
          // field cleared.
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

    /// <summary>
    /// ImageLayerGroup writes this directly when its own Fade changes; XmlIgnore keeps it out of
    /// saved data.
    /// </summary>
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
    /// The setter always forwards to the native layer and narrows the value to Single, while the
    /// getter widens the float back to double. The same holds for every procamp property below, so
    /// a value written and read back may differ slightly, for example 0.1 returning about
    /// 0.100000001.
    /// </summary>
    [XmlAttribute]
    unsafe public Double Contrast
    {
      get 
      {
        return (double)NativeMethods.contrast( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        NativeMethods.setcontrast( (input_settings_procamp_type*)m_imagelayer, (Single)value );
      }

    }

    [XmlAttribute]
    unsafe public Double ContrastMid
    {
      get 
      {
        return (double)NativeMethods.contrastmid( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        NativeMethods.setcontrastmid( (input_settings_procamp_type*)m_imagelayer, (Single)value );
      }

    }

    [XmlAttribute]
    unsafe public Double Brightness
    {
      get 
      {
        return (double)NativeMethods.brightness( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        NativeMethods.setbrightness( (input_settings_procamp_type*)m_imagelayer, (Single)value );
      }

    }

    [XmlAttribute]
    unsafe public Double Saturation
    {
      get 
      {
        return (double)NativeMethods.saturation( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        NativeMethods.setsaturation( (input_settings_procamp_type*)m_imagelayer, (Single)value );
      }

    }

    [XmlAttribute]
    unsafe public Double Hue
    {
      get 
      {
        return (double)NativeMethods.hue( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        NativeMethods.sethue( (input_settings_procamp_type*)m_imagelayer, (Single)value );
      }

    }

    [XmlAttribute]
    unsafe public Double UOffset
    {
      get 
      {
        return (double)NativeMethods.uoffset( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        NativeMethods.setuoffset( (input_settings_procamp_type*)m_imagelayer, (Single)value );
      }

    }

    [XmlAttribute]
    unsafe public Double VOffset
    {
      get 
      {
        return (double)NativeMethods.voffset( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        NativeMethods.setvoffset( (input_settings_procamp_type*)m_imagelayer, (Single)value );
      }

    }

    [XmlAttribute]
    unsafe public Double UGain
    {
      get 
      {
        return (double)NativeMethods.ugain( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        NativeMethods.setugain( (input_settings_procamp_type*)m_imagelayer, (Single)value );
      }

    }

    [XmlAttribute]
    unsafe public Double VGain
    {
      get 
      {
        return (double)NativeMethods.vgain( (input_settings_procamp_type*)m_imagelayer );
      }
      set 
      {
        NativeMethods.setvgain( (input_settings_procamp_type*)m_imagelayer, (Single)value );
      }

    }


    /// <summary>
    /// Does nothing if either RootDir or FileName is empty. Otherwise it joins them with a
    /// backslash, so "D:\set\front" and "shadow.dds" give "D:\set\front\shadow.dds", and loads that
    /// path.
    /// </summary>
    public void LoadImages( String RootDir)
    {
      {
        if (RootDir != String.Empty && m_imagename != String.Empty)
        {
          // The previous image is disposed before the new one is created, so repeated loads do not
          // keep earlier images alive in this object.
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
