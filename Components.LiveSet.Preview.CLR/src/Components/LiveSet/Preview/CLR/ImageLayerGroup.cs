/*
 * Groups the ImageLayer, ImageLayerEx and ShadowLayer children of one set in the Layers list and
 * spreads shared settings across them. The constructor seeds neutral colour values: saturation,
 * contrast, contrast mid and both gains at 1, hue, brightness and both offsets at 0, and fade at
 * 1. Each colour setter stores its value as a float and pushes it to the children whose type
 * matches. LoadImages later makes every child load from imagebase\anglename, replays the stored
 * values and reports progress to the PreviewControl given through SetPreview. Cleanup disposes the
 * children and empties the list once, guarded by m_destructed.
 */
namespace Components.LiveSet.Preview.CLR
{
  using System;
  using System.Collections;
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
  // ImageLayerGroup class
  // -------------------------------------------------------------------------
  [Serializable]
  public class ImageLayerGroup : Layer
  {
    // ----------------- Private data
    private String m_imagebase;
    /// <summary>
    /// The last angle name accepted by LoadImages; together with m_imagebase it forms the folder
    /// the children load from.
    /// </summary>
    private String m_angle;
    /// <summary>
    /// Set by SetPreview together with m_pc. This class only stores it and nulls it during cleanup.
    /// </summary>
    unsafe private device* m_previewdevice;
    private float m_hue;
    private float m_saturation;
    private float m_brightness;
    private float m_contrast;
    private float m_contrast_mid;
    private float m_uoffset;
    private float m_voffset;
    private float m_ugain;
    private float m_vgain;
    /// <summary>
    /// Fade is kept as a double while the colour fields are floats, matching the double Fade
    /// property on the children.
    /// </summary>
    private double m_fade;
    private bool m_shadowenabled;
    private PreviewControl m_pc;
    private bool m_destructed;
    // -------------------------------------- Constructor
    unsafe public ImageLayerGroup()
    {
      // Layers starts as an empty list, so the setters and LoadImages can loop over it before any
      // child is added.
      Layers = new ArrayList();
      m_imagebase = String.Empty;
      m_angle = String.Empty;
      m_previewdevice = null;
      m_hue = 0.0f;
      m_saturation = 1.0f;
      m_brightness = 0.0f;
      m_contrast = 1.0f;
      m_contrast_mid = 1.0f;
      m_uoffset = 0.0f;
      m_voffset = 0.0f;
      m_ugain = 1.0f;
      m_vgain = 1.0f;
      m_fade = 1.0;
      m_shadowenabled = true;
      m_pc = null;
    }
    // ----------------- IDISPOSE INTERFACE
    private void _Dispose()
    {
      this._Finalize();
    }
    /// <summary>
    /// Walks Layers and disposes each element whose exact runtime type is one of the three layer
    /// classes, because GetType equality does not match subclasses. It then nulls each slot and
    /// clears the list. Elements of other types are nulled but not disposed.
    /// </summary>
    private unsafe void _Finalize()
    {
      if (!m_destructed)
      {
        // Perform the cleanup
        {
          // The preview control and device pointer are only dropped here, not released.
          m_previewdevice = null;
          m_pc = null;

          if (Layers != null)
          {
            for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
            {
              if (typeof( ImageLayer ) == Layers[Local_1].GetType())
              {
                ImageLayer Local_2 = (ImageLayer)Layers[Local_1];
                if (Local_2 != null)
                {
                  Local_2.Dispose();
                }
              }
              else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
              {
                ImageLayerEx Local_3 = (ImageLayerEx)Layers[Local_1];
                if (Local_3 != null)
                {
                  Local_3.Dispose();
                }
              }
              else if (typeof( ShadowLayer ) == Layers[Local_1].GetType())
              {
                ShadowLayer Local_4 = (ShadowLayer)Layers[Local_1];
                if (Local_4 != null)
                {
                  Local_4.Dispose();
                }
              }
              Layers[Local_1] = null;
            }
            Layers.Clear();
            IDisposable Local_5 = Layers as IDisposable;
            if (Local_5 != null)
            {
              Local_5.Dispose();
            }
          }
          m_destructed = true;
        }
      }
    }

    /// <summary>
    /// Stores the value as a float, then pushes it to each child: to an ImageLayer only when its
    /// ColorCorrect is true, to an ImageLayerEx always, and never to a ShadowLayer. The other
    /// colour properties below repeat this pattern. A child added after the setter has run receives
    /// the value only when LoadImages replays it.
    /// </summary>
    [XmlAttribute]
    public Double Contrast
    {
      get 
      {
        return m_contrast;
      }
      set 
      {
        // The narrowing to float means the getter can return a slightly different double; 0.1
        // comes back as about 0.100000001490116.
        m_contrast = (float)value;
        for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
        {
          if (typeof( ImageLayer ) == Layers[Local_1].GetType())
          {
            if (((ImageLayer)Layers[Local_1]).ColorCorrect)
            {
              ((ImageLayer)Layers[Local_1]).Contrast = m_contrast;
            }
          }
          else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
          {
            ((ImageLayerEx)Layers[Local_1]).Contrast = m_contrast;
          }
        }

      }

    }

    [XmlAttribute]
    public Double ContrastMid
    {
      get 
      {
        return m_contrast_mid;
      }
      set 
      {
        m_contrast_mid = (float)value;
        for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
        {
          if (typeof( ImageLayer ) == Layers[Local_1].GetType())
          {
            if (((ImageLayer)Layers[Local_1]).ColorCorrect)
            {
              ((ImageLayer)Layers[Local_1]).ContrastMid = m_contrast_mid;
            }
          }
          else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
          {
            ((ImageLayerEx)Layers[Local_1]).ContrastMid = m_contrast_mid;
          }
        }

      }

    }

    [XmlAttribute]
    public Double Brightness
    {
      get 
      {
        return m_brightness;
      }
      set 
      {
        m_brightness = (float)value;
        for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
        {
          if (typeof( ImageLayer ) == Layers[Local_1].GetType())
          {
            if (((ImageLayer)Layers[Local_1]).ColorCorrect)
            {
              ((ImageLayer)Layers[Local_1]).Brightness = m_brightness;
            }
          }
          else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
          {
            ((ImageLayerEx)Layers[Local_1]).Brightness = m_brightness;
          }
        }

      }

    }

    [XmlAttribute]
    public Double Saturation
    {
      get 
      {
        return m_saturation;
      }
      set 
      {
        m_saturation = (float)value;
        for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
        {
          if (typeof( ImageLayer ) == Layers[Local_1].GetType())
          {
            if (((ImageLayer)Layers[Local_1]).ColorCorrect)
            {
              ((ImageLayer)Layers[Local_1]).Saturation = m_saturation;
            }
          }
          else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
          {
            ((ImageLayerEx)Layers[Local_1]).Saturation = m_saturation;
          }
        }

      }

    }

    /// <summary>
    /// Hue starts at 0 from the constructor. Like the other colour values it is an XML attribute
    /// and is replayed to the children in LoadImages.
    /// </summary>
    [XmlAttribute]
    public Double Hue
    {
      get 
      {
        return m_hue;
      }
      set 
      {
        m_hue = (float)value;
        for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
        {
          if (typeof( ImageLayer ) == Layers[Local_1].GetType())
          {
            if (((ImageLayer)Layers[Local_1]).ColorCorrect)
            {
              ((ImageLayer)Layers[Local_1]).Hue = m_hue;
            }
          }
          else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
          {
            ((ImageLayerEx)Layers[Local_1]).Hue = m_hue;
          }
        }

      }

    }

    [XmlAttribute]
    public Double UOffset
    {
      get 
      {
        return m_uoffset;
      }
      set 
      {
        m_uoffset = (float)value;
        for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
        {
          if (typeof( ImageLayer ) == Layers[Local_1].GetType())
          {
            if (((ImageLayer)Layers[Local_1]).ColorCorrect)
            {
              ((ImageLayer)Layers[Local_1]).UOffset = m_uoffset;
            }
          }
          else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
          {
            ((ImageLayerEx)Layers[Local_1]).UOffset = m_uoffset;
          }
        }

      }

    }

    [XmlAttribute]
    public Double VOffset
    {
      get 
      {
        return m_voffset;
      }
      set 
      {
        m_voffset = (float)value;
        for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
        {
          if (typeof( ImageLayer ) == Layers[Local_1].GetType())
          {
            if (((ImageLayer)Layers[Local_1]).ColorCorrect)
            {
              ((ImageLayer)Layers[Local_1]).VOffset = m_voffset;
            }
          }
          else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
          {
            ((ImageLayerEx)Layers[Local_1]).VOffset = m_voffset;
          }
        }

      }

    }

    [XmlAttribute]
    public Double UGain
    {
      get 
      {
        return m_ugain;
      }
      set 
      {
        m_ugain = (float)value;
        for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
        {
          if (typeof( ImageLayer ) == Layers[Local_1].GetType())
          {
            if (((ImageLayer)Layers[Local_1]).ColorCorrect)
            {
              ((ImageLayer)Layers[Local_1]).UGain = m_ugain;
            }
          }
          else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
          {
            ((ImageLayerEx)Layers[Local_1]).UGain = m_ugain;
          }
        }

      }

    }

    [XmlAttribute]
    public Double VGain
    {
      get 
      {
        return m_vgain;
      }
      set 
      {
        m_vgain = (float)value;
        for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
        {
          if (typeof( ImageLayer ) == Layers[Local_1].GetType())
          {
            if (((ImageLayer)Layers[Local_1]).ColorCorrect)
            {
              ((ImageLayer)Layers[Local_1]).VGain = m_vgain;
            }
          }
          else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
          {
            ((ImageLayerEx)Layers[Local_1]).VGain = m_vgain;
          }
        }

      }

    }

    /// <summary>
    /// ShadowEnabled has only a getter and is true from the constructor. Nothing in this class
    /// changes it or checks it when sending settings to the children.
    /// </summary>
    [XmlAttribute]
    public Boolean ShadowEnabled
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get 
      {
        return m_shadowenabled;
      }
    }

    /// <summary>
    /// Unlike the colour setters, Fade reaches all three child types, ShadowLayer included, and
    /// reaches an ImageLayer whatever its ColorCorrect flag. It is XmlIgnore, so it is never saved.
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
        for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
        {
          if (typeof( ImageLayer ) == Layers[Local_1].GetType())
          {
            ((ImageLayer)Layers[Local_1]).Fade = m_fade;
          }
          else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
          {
            ((ImageLayerEx)Layers[Local_1]).Fade = m_fade;
          }
          else if (typeof( ShadowLayer ) == Layers[Local_1].GetType())
          {
            ((ShadowLayer)Layers[Local_1]).Fade = m_fade;
          }
        }

      }

    }

    /// <summary>
    /// The three XmlArrayItem attributes map an element name to each class, so the serializer can
    /// read and write a Layers array that mixes the three child types.
    /// </summary>
    [XmlArrayItem( ElementName="ImageLayer", Type = typeof(ImageLayer) )]
    [XmlArrayItem( ElementName="ImageLayerEx", Type = typeof(ImageLayerEx) )]
    [XmlArrayItem( ElementName="ShadowLayer", Type = typeof(ShadowLayer) )]
    [XmlArray("Layers")] 
    public ArrayList Layers;

    [XmlIgnore]
    public String ImageBase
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
    /// Stores the control and the device pointer for later use. m_pc drives LoadProgress in
    /// LoadImages, while the device pointer is only kept and later cleared by this class.
    /// </summary>
    unsafe public void SetPreview(PreviewControl pc, device* previewdevice)
    {
      m_pc = pc;
      m_previewdevice = previewdevice;
    }

    /// <summary>
    /// Does nothing unless both strings are non-empty. Otherwise it records them, and with
    /// imagebase "D:\set" and anglename "front" each child loads from "D:\set\front". ImageLayer
    /// and ImageLayerEx children also take the group's Enabled flag and the stored colour values,
    /// ImageLayer only when ColorCorrect is set.
    /// </summary>
    public void LoadImages(String imagebase, String anglename)
    {
      if (anglename != String.Empty && imagebase != String.Empty)
      {
        m_imagebase = imagebase;
        m_angle = anglename;
        for (int Local_1 = 0; Local_1 < Layers.Count; Local_1++)
        {
          if (typeof( ImageLayer ) == Layers[Local_1].GetType())
          {
            ((ImageLayer)Layers[Local_1]).LoadImages((m_imagebase + "\\") + anglename);
            ((ImageLayer)Layers[Local_1]).Enabled = Enabled;
            // The nine values are sent after loading, and each one also passes through the child's
            // own ColorCorrect-gated setter.
            if (((ImageLayer)Layers[Local_1]).ColorCorrect)
            {
              ((ImageLayer)Layers[Local_1]).Brightness = m_brightness;
              ((ImageLayer)Layers[Local_1]).Contrast = m_contrast;
              ((ImageLayer)Layers[Local_1]).ContrastMid = m_contrast_mid;
              ((ImageLayer)Layers[Local_1]).Hue = m_hue;
              ((ImageLayer)Layers[Local_1]).Saturation = m_saturation;
              ((ImageLayer)Layers[Local_1]).UGain = m_ugain;
              ((ImageLayer)Layers[Local_1]).UOffset = m_uoffset;
              ((ImageLayer)Layers[Local_1]).VGain = m_vgain;
              ((ImageLayer)Layers[Local_1]).VOffset = m_voffset;
            }
            // LoadProgress fires once for each child of the three known types, and only when
            // SetPreview has supplied a control.
            if (m_pc != null)
            {
              m_pc.LoadProgress();
            }
          }
          else if (typeof( ImageLayerEx ) == Layers[Local_1].GetType())
          {
            ((ImageLayerEx)Layers[Local_1]).LoadImages((m_imagebase + "\\") + anglename);
            ((ImageLayerEx)Layers[Local_1]).Enabled = Enabled;
            ((ImageLayerEx)Layers[Local_1]).Brightness = m_brightness;
            ((ImageLayerEx)Layers[Local_1]).Contrast = m_contrast;
            ((ImageLayerEx)Layers[Local_1]).ContrastMid = m_contrast_mid;
            ((ImageLayerEx)Layers[Local_1]).Hue = m_hue;
            ((ImageLayerEx)Layers[Local_1]).Saturation = m_saturation;
            ((ImageLayerEx)Layers[Local_1]).UGain = m_ugain;
            ((ImageLayerEx)Layers[Local_1]).UOffset = m_uoffset;
            ((ImageLayerEx)Layers[Local_1]).VGain = m_vgain;
            ((ImageLayerEx)Layers[Local_1]).VOffset = m_voffset;
            if (m_pc != null)
            {
              m_pc.LoadProgress();
            }
          }
          else if (typeof( ShadowLayer ) == Layers[Local_1].GetType())
          {
            ((ShadowLayer)Layers[Local_1]).LoadImages((m_imagebase + "\\") + anglename);
            // A ShadowLayer gets neither Enabled nor the colour values, only the load and a
            // progress call.
            if (m_pc != null)
            {
              m_pc.LoadProgress();
            }
          }
        }
      }
    }
    // ----------------- IDISPOSABLE INTERFACE
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose( [MarshalAs(UnmanagedType.U1)] Boolean A_0 )
    {
      // Both the disposing path and the finalizer path run the same guarded cleanup, and the
      // finally block always lets the base Layer dispose.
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
