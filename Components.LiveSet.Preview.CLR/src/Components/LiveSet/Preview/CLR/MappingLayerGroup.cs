/*
 * Groups mapping layers of three concrete kinds under one serializable Layer and keeps them in
 * step with a single set of transform, keying, video, color and shadow settings. Each setter
 * stores its value in a private field and then walks Layers, forwarding it to every child whose
 * runtime type matches exactly; color settings reach only MappingLayerEx children, and shadow
 * settings reach only ShadowMappingLayer children. SetPreview supplies the preview control and
 * device. LoadImages then loads every child from one folder, re-applies the stored settings and
 * reloads an optional proxy image. Dispose releases the children and the native proxy buffers
 * once.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using FrameWork.Video;

namespace Components.LiveSet.Preview.CLR
{
    [Serializable]
    public partial class MappingLayerGroup : Layer
    {
        /// <summary>
        /// Layers must be non-null before any setter runs, because every forwarding setter reads
        /// Layers.Count; starting with an empty list means early setters just store their value.
        /// </summary>
        public MappingLayerGroup() {
            Layers = new ArrayList();
		}

        /// <summary>
        /// Managed-dispose path; it ends in the same ReleaseResources call as the finalizer path.
        /// </summary>
        private void Destruct() {
            ReleaseResources();
        }

        /// <summary>
        /// Frees children and native proxy buffers at most once: m_destructed is set only at the
        /// end, so a later call, such as a second Dispose, finds it true and does nothing.
        /// </summary>
        private unsafe void ReleaseResources() {
            if (!m_destructed) {
                // Only the references are cleared; this method does not destroy the preview device
                // or the control.
                m_previewdevice = null;
                m_pc = null;
                if (Layers != null) {
                    for (int index = 0; index < Layers.Count; index++) {
                        // Disposal is chosen by exact runtime type, so an entry of any other type,
                        // including a subclass of these three, is not disposed but is still nulled
                        // and removed.
                        if (Layers[index].GetType() == typeof(MappingLayer)) {
                            (Layers[index] as MappingLayer)?.Dispose();
                        } else if (Layers[index].GetType() == typeof(MappingLayerEx)) {
                            (Layers[index] as MappingLayerEx)?.Dispose();
                        } else if (Layers[index].GetType() == typeof(ShadowMappingLayer)) {
                            (Layers[index] as ShadowMappingLayer)?.Dispose();

                        }
                        // Slots are nulled in place rather than removed, so the index walk up to
                        // Count stays valid; Clear then empties the list in one step.
                        Layers[index] = null;
                    }
                    Layers.Clear();
                    (Layers as IDisposable)?.Dispose();
                }
                // Each native buffer is torn down in two steps, Destroy and then delete. The
                // pointer is reset afterward, so the next proxy load and any repeat release see it
                // as empty.
                if (m_colorbmp != null) { NativeBitmap.Destroy(m_colorbmp); delete(m_colorbmp); }
                m_colorbmp = null;
                if (m_colorrsc != null) { FrameWork.OpenGL.resource.resource.Destroy(m_colorrsc); delete(m_colorrsc); }
                m_colorrsc = null;
                // Set last, after every release step, so the guard at the top skips only work that
                // has already completed.
                m_destructed = true;
            } //if (!m_destructed)
        } 


        /// <summary>
        /// XmlArrayItem maps each element name to one of the three child types: on read, an element
        /// named ShadowMappingLayer becomes a ShadowMappingLayer instance, and on write each
        /// entry's runtime type picks its element name.
        /// </summary>
        [XmlArray("Layers")]
		[XmlArrayItem("MappingLayer",typeof(MappingLayer))]
		[XmlArrayItem("MappingLayerEx",typeof(MappingLayerEx))]
		[XmlArrayItem("ShadowMappingLayer",typeof(ShadowMappingLayer))]
		public ArrayList Layers;

        /// <summary>
        /// Borrowed native pointers: m_previewdevice comes from SetPreview and m_p_shared_uv from
        /// LoadImages, and this class frees neither of them.
        /// </summary>
        private unsafe device* m_previewdevice = null;
        private unsafe image_access* m_p_shared_uv = null;
        
        private string m_imagebase = string.Empty;
        /// <summary>
        /// Path and keyable state of the last proxy load; LoadImages compares against them so it
        /// can skip reloading an unchanged proxy.
        /// </summary>
        private string m_loadedproxy = string.Empty;
        private bool m_lastkeyable = false;

        /// <summary>
        /// Besides reaching each child, the new value is compared with m_lastkeyable on the next
        /// LoadImages, so flipping it forces the proxy to be read again even when the file name is
        /// unchanged.
        /// </summary>
        [XmlAttribute]
        public bool Keyable {
            get { return m_keyable; }
            set { 
                m_keyable = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).Keyable = m_keyable;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).Keyable = m_keyable;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).Keyable = m_keyable;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }

        [XmlAttribute] public bool KeyOptional {
            get { return m_key_optional; }
            set { m_key_optional = value; }
        }
        [XmlAttribute] public bool LockAspect {
            get { return m_lock_aspect; }
            set { m_lock_aspect = value; }
        }


        #region XmlProperties

        /// <summary>
        /// Pushed to all three child kinds; LoadImages does not re-apply it, so a child loaded
        /// later keeps its own value until this setter runs again.
        /// </summary>
        [XmlAttribute] public float AspectRatio {
            get { return m_aspectratio; }
            set {
                m_aspectratio = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).AspectRatio = m_aspectratio;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).AspectRatio = m_aspectratio;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).AspectRatio = m_aspectratio;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }
        /// <summary>
        /// Like every forwarding setter, it reaches only the children already in Layers when it
        /// runs. XmlSerializer reads attributes from the start tag before the Layers element, so a
        /// deserialized value lands only in the field; LoadImages later copies SizeX and most other
        /// settings into the children.
        /// </summary>
        [XmlAttribute] public double SizeX {
            get { return m_sizex; }
            set {
                m_sizex = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).SizeX = m_sizex;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).SizeX = m_sizex;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).SizeX = m_sizex;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }
        [XmlAttribute] public double SizeY {
            get { return m_sizey; }
            set {
                m_sizey = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).SizeY = m_sizey;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).SizeY = m_sizey;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).SizeY = m_sizey;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }

        /// <summary>
        /// Position is forwarded only from these setters; LoadImages re-applies size and rotation
        /// but not PositionX or PositionY.
        /// </summary>
        [XmlAttribute] public double PositionX {
            get { return m_positionx; }
            set {
                m_positionx = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).PositionX = m_positionx;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).PositionX = m_positionx;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).PositionX = m_positionx;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }
        [XmlAttribute] public double PositionY {
            get { return m_positiony; }
            set {
                m_positiony = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).PositionY = m_positiony;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).PositionY = m_positiony;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).PositionY = m_positiony;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }

        /// <summary>
        /// Rotations are passed through unchanged; this class does no unit conversion or wrapping.
        /// </summary>
        [XmlAttribute] public double RotationX {
            get { return m_rotx; }
            set {
                m_rotx = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).RotationX = m_rotx;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).RotationX = m_rotx;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).RotationX = m_rotx;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }
        [XmlAttribute] public double RotationY {
            get { return m_roty; }
            set {
                m_roty = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).RotationY = m_roty;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).RotationY = m_roty;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).RotationY = m_roty;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }
        [XmlAttribute] public double RotationZ {
            get { return m_rotz; }
            set {
                m_rotz = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).RotationZ = m_rotz;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).RotationZ = m_rotz;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).RotationZ = m_rotz;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }

        /// <summary>
        /// XmlIgnore keeps it out of saved XML; this class only stores it.
        /// </summary>
        [XmlIgnore] public string DefaultProxy {
            get { return m_defaultproxy; }
            set { m_defaultproxy = value; }
        }
        /// <summary>
        /// Backs m_imagename, the proxy file that LoadImages opens. An empty name skips proxy
        /// loading, a rooted path is used as is, and a relative one is resolved under
        /// imagebase\Proxy.
        /// </summary>
        [XmlAttribute] public string ProxyName {
            get { return m_imagename; }
            set { m_imagename = value; }
        }

        /// <summary>
        /// Overwritten by every LoadImages call with its imagebase argument, including null; it is
        /// excluded from XML.
        /// </summary>
        [XmlIgnore] public string ImageBase {
            get { return m_imagebase; }
            set { m_imagebase = value; }
        }

        /// <summary>
        /// Also selects the input passed to SafeRead and ReadResource. Changing it alone does not
        /// trigger a proxy reload, because LoadImages reloads only on a new file name or a keyable
        /// change.
        /// </summary>
        [XmlAttribute]
        public int VideoInput {
            get { return m_input; }
            set {
                m_input = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).VideoInput = m_input;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).VideoInput = m_input;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).VideoInput = m_input;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }
        /// <summary>
        /// Forwarded to all three child kinds; LoadImages does not re-apply it.
        /// </summary>
        [XmlAttribute] public bool AllowVideo
        {
            get { 
                return m_allowvideo; 
            }
            set {
                m_allowvideo = value; 
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).AllowVideo = m_allowvideo;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).AllowVideo = m_allowvideo;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).AllowVideo = m_allowvideo;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }

        /// <summary>
        /// Color controls are stored as float, so the incoming double is narrowed: 1.1, for
        /// example, becomes the nearest float, about 1.10000002, and the getter returns that
        /// widened float rather than the exact value set. Only MappingLayerEx children receive
        /// these settings.
        /// </summary>
        [XmlAttribute]
        public double Contrast {
            get { return m_contrast; }
            set {
                m_contrast = (float)value;
                for (int i = 0; i<Layers.Count; ++i) {
                    if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).Contrast = m_contrast;
                    }
                }
            }
        }
        [XmlAttribute]
        public double ContrastMid
        {
            get { return m_contrast_mid; }
            set {
                m_contrast_mid = (float)value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).ContrastMid = m_contrast_mid;
                    }
                }
            }
        }
        [XmlAttribute]
        public double Brightness
        {
            get { return m_brightness; }
            set {
                m_brightness = (float)value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).Brightness = m_brightness;
                    }
                }
            }
        }
        [XmlAttribute]
        public double Saturation
        {
            get { return m_saturation; }
            set {
                m_saturation = (float)value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).Saturation = m_saturation;
                    }
                }
            }
        }
        [XmlAttribute]
        public double Hue
        {
            get { return m_hue; }
            set {
                m_hue = (float)value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).Hue = m_hue;
                    }
                }
            }
        }
        /// <summary>
        /// The U and V offset and gain pairs follow the same pattern: narrowed to float, forwarded
        /// only to MappingLayerEx, and re-applied by LoadImages.
        /// </summary>
        [XmlAttribute]
        public double UOffset
        {
            get { return m_uoffset; }
            set {
                m_uoffset = (float)value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).UOffset = m_uoffset;
                    }
                }
            }
        }
        [XmlAttribute]
        public double VOffset
        {
            get { return m_voffset; }
            set {
                m_voffset = (float)value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).VOffset = m_voffset;
                    }
                }
            }
        }
        [XmlAttribute]
        public double UGain
        {
            get { return m_ugain; }
            set {
                m_ugain = (float)value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).UGain = m_ugain;
                    }
                }
            }
        }
        [XmlAttribute]
        public double VGain
        {
            get { return m_vgain; }
            set {
                m_vgain = (float)value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).VGain = m_vgain;
                    }
                }
            }
        }

        /// <summary>
        /// Shadow children receive the product with the shadow opacity rather than the plain value.
        /// With Alpha 0.5 and ShadowOpacity 0.6, they get 0.3, while the other two kinds get 0.5.
        /// </summary>
        [XmlAttribute]
        public double Alpha {
            get { return m_alpha; }
            set {
                m_alpha = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).Alpha = m_alpha;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).Alpha = m_alpha;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).Alpha = m_shadowopacity * m_alpha;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        }
        /// <summary>
        /// Reports m_shadowenabled, which starts true; with no setter, XmlSerializer leaves this
        /// property out of both writing and reading.
        /// </summary>
        [XmlAttribute]
        public bool ShadowEnabled { get { return m_shadowenabled; } }
        /// <summary>
        /// Recomputes only the shadow children's Alpha as m_alpha times the new opacity, matching
        /// the Alpha setter's product; the defaults of 1.0 and 0.6 give shadows 0.6.
        /// </summary>
        [XmlAttribute] public double ShadowOpacity {
            get { return m_shadowopacity; }
            set {
                m_shadowopacity = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).Alpha = m_alpha * m_shadowopacity;
                    }
                }
            }
        }
        /// <summary>
        /// The four shadow color channels go only to ShadowMappingLayer children and are re-applied
        /// by LoadImages.
        /// </summary>
        [XmlAttribute] public double ShadowColorR {
            get { return m_shadowR; }
            set {
                m_shadowR = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).ShadowColorR = m_shadowR;
                    }
                }
            }
        }
        [XmlAttribute] public double ShadowColorG {
            get { return m_shadowG; }
            set {
                m_shadowG = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).ShadowColorG = m_shadowG;
                    }
                }
            }
        }
        [XmlAttribute] public double ShadowColorB {
            get { return m_shadowB; }
            set {
                m_shadowB = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).ShadowColorB = m_shadowB;
                    }
                }
            }
        }
        [XmlAttribute] public double ShadowColorA {
            get { return m_shadowA; }
            set {
                m_shadowA = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).ShadowColorA = m_shadowA;
                    }
                }
            }
        }

        /// <summary>
        /// Runtime-only (XmlIgnore), so a loaded group starts at 1.0; it reaches all three child
        /// kinds but is not re-applied by LoadImages.
        /// </summary>
        [XmlIgnore]
        public double Fade {
            get { return m_fade; }
            set {       
                m_fade = value;
                for (int i = 0; i < Layers.Count; ++i) {
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).Fade = m_fade;
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).Fade = m_fade;
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).Fade = m_fade;
                    }
                } //for (int i = 0; i < Layers.Count; ++i)
            }
        } //Fade

        #endregion
        


        /// <summary>
        /// Call before LoadImages if progress reporting is wanted. LoadImages calls
        /// m_pc?.LoadProgress once per recognized child, and a null control simply skips the call.
        /// </summary>
        public unsafe void SetPreview(PreviewControl pc, device* previewdevice) {
            m_pc = pc;
            m_previewdevice = previewdevice;
        }

        /// <summary>
        /// Every child loads from the same folder, imagebase joined to AngleName with a backslash
        /// (C:\show and Front give C:\show\Front), and all children share the p_shared_uv pointer.
        /// A null imagebase still records the pointer and clears ImageBase but loads nothing.
        /// </summary>
        public unsafe void LoadImages(string imagebase, string rootdir, string AngleName, image_access* p_shared_uv) {
			m_p_shared_uv = p_shared_uv;     
            m_imagebase = imagebase;
            if (imagebase != null) {
                for (int i = 0; i < this.Layers.Count; ++i) {
                    // After each child loads, the group's stored settings are written into it, so
                    // a freshly loaded child matches the group whatever its own XML held; Enabled
                    // comes from the inherited Layer state.
                    if (typeof(MappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayer).LoadImages(imagebase + "\\" + AngleName,p_shared_uv);
                        (Layers[i] as MappingLayer).Alpha = m_alpha;
                        (Layers[i] as MappingLayer).Enabled = Enabled;
                        (Layers[i] as MappingLayer).RotationX = m_rotx;
                        (Layers[i] as MappingLayer).RotationY = m_roty;
                        (Layers[i] as MappingLayer).RotationZ = m_rotz;
                        (Layers[i] as MappingLayer).SizeX = m_sizex;
                        (Layers[i] as MappingLayer).SizeY = m_sizey;
                        (Layers[i] as MappingLayer).VideoInput = m_input;
                        // Progress is reported once per recognized child, so a caller counting
                        // ticks sees one for each entry of the three known types and none for
                        // other entries.
                        m_pc?.LoadProgress();
                    } else if (typeof(MappingLayerEx) == Layers[i].GetType()) {
                        (Layers[i] as MappingLayerEx).LoadImages(imagebase + "\\" + AngleName, p_shared_uv);
                        (Layers[i] as MappingLayerEx).Alpha = m_alpha;
                        (Layers[i] as MappingLayerEx).Enabled = Enabled;
                        (Layers[i] as MappingLayerEx).RotationX = m_rotx;
                        (Layers[i] as MappingLayerEx).RotationY = m_roty;
                        (Layers[i] as MappingLayerEx).RotationZ = m_rotz;
                        (Layers[i] as MappingLayerEx).SizeX = m_sizex;
                        (Layers[i] as MappingLayerEx).SizeY = m_sizey;
                        (Layers[i] as MappingLayerEx).VideoInput = m_input;
                        (Layers[i] as MappingLayerEx).Brightness = m_brightness;
                        (Layers[i] as MappingLayerEx).Contrast = m_contrast;
                        (Layers[i] as MappingLayerEx).ContrastMid = m_contrast_mid;
                        (Layers[i] as MappingLayerEx).Hue = m_hue;
                        (Layers[i] as MappingLayerEx).Saturation = m_saturation;
                        (Layers[i] as MappingLayerEx).UGain = m_ugain;
                        (Layers[i] as MappingLayerEx).UOffset = m_uoffset;
                        (Layers[i] as MappingLayerEx).VGain = m_vgain;
                        (Layers[i] as MappingLayerEx).VOffset = m_voffset;
                        m_pc?.LoadProgress();
                    } else if (typeof(ShadowMappingLayer) == Layers[i].GetType()) {
                        (Layers[i] as ShadowMappingLayer).LoadImages(imagebase + "\\" + AngleName, p_shared_uv);
                        (Layers[i] as ShadowMappingLayer).Alpha = m_alpha;
                        (Layers[i] as ShadowMappingLayer).Enabled = Enabled;
                        (Layers[i] as ShadowMappingLayer).RotationX = m_rotx;
                        (Layers[i] as ShadowMappingLayer).RotationY = m_roty;
                        (Layers[i] as ShadowMappingLayer).RotationZ = m_rotz;
                        (Layers[i] as ShadowMappingLayer).SizeX = m_sizex;
                        (Layers[i] as ShadowMappingLayer).SizeY = m_sizey;
                        (Layers[i] as ShadowMappingLayer).VideoInput = m_input;
                        (Layers[i] as ShadowMappingLayer).ShadowColorA = m_shadowA;
                        (Layers[i] as ShadowMappingLayer).ShadowColorR = m_shadowR;
                        (Layers[i] as ShadowMappingLayer).ShadowColorG = m_shadowG;
                        (Layers[i] as ShadowMappingLayer).ShadowColorB = m_shadowB;
                        (Layers[i] as ShadowMappingLayer).Alpha = m_alpha * m_shadowopacity;
                        // For shadow children, the second Alpha assignment (m_alpha times
                        // m_shadowopacity) replaces the plain alpha set first, matching what the
                        // Alpha and ShadowOpacity setters compute.
                        m_pc?.LoadProgress();
                    }
                }
                // The proxy is handled only when a name is set and imagebase is non-null; it comes
                // after the child loop, so all children are already loaded when the proxy is read.
                if (m_imagename != string.Empty) {
                    string filename = string.Empty;
                    if (System.IO.Path.IsPathRooted(m_imagename)) {
                        filename = m_imagename;
                    } else {
                        // Relative names resolve under a Proxy folder: imagebase C:\show and name
                        // a.png give C:\show\Proxy\a.png, while a rooted name such as D:\a.png is
                        // used unchanged.
                        filename = imagebase + "\\Proxy\\" + m_imagename;
                    }
                    // A reload happens only when the resolved path or the keyable flag differs
                    // from the last load, so repeated calls with the same proxy keep the existing
                    // buffers. The recorded state is updated before the read, so a read that
                    // returns nothing is not repeated on the next call with the same inputs.
                    if (m_loadedproxy != filename || m_lastkeyable != m_keyable) {
                        m_loadedproxy = filename;
                        m_lastkeyable = m_keyable;
                        // The old buffers are released before reading, so at most one bitmap or
                        // one resource is held at a time.
                        if (m_colorbmp != null) { NativeBitmap.Destroy(m_colorbmp); delete(m_colorbmp); }
                        m_colorbmp = null;
                        if (m_colorrsc != null) { FrameWork.OpenGL.resource.resource.Destroy(m_colorrsc); delete(m_colorrsc); }
                        m_colorrsc = null;
                        // SafeRead is tried first with the input, the fixed sizes 3840 and 2160,
                        // and false. Only when it returns null is ReadResource called with the
                        // input and the keyable flag; if that also returns null, both pointers
                        // stay null.
                        m_colorbmp = SafeRead(filename, m_input, 3840, 2160, false);
                        if (m_colorbmp == null) {
                            m_colorrsc = ReadResource(m_input, m_keyable);
                        }
                    }
                }
            }
        } //LoadImages

        /// <summary>
        /// Native proxy buffers owned by this group. After a load, at most one is non-null, and
        /// both are released by ReleaseResources or by the next proxy reload.
        /// </summary>
        private unsafe NativeBitmap* m_colorbmp = null;
        private unsafe FrameWork.OpenGL.resource.resource* m_colorrsc = null;

        /// <summary>
        /// Default is 16/9, about 1.778.
        /// </summary>
        private float m_aspectratio = 16.0f/9.0f;

        private float m_hue = 0.0f;
        private float m_saturation = 1.0f;
        private float m_brightness = 0.0f;
        private float m_contrast = 1.0f;
        private float m_contrast_mid = 1.0f;
        private float m_uoffset = 0f;
        private float m_voffset = 0f;
        private float m_ugain = 1f;
        private float m_vgain = 1f;


        #region Fade

        /// <summary>
        /// Fade starts at 1.0 and is never read from XML.
        /// </summary>
        private double m_fade = 1.0;
        /// <summary>
        /// Both branches release the same resources. The try/finally makes sure base.Dispose runs
        /// with the matching disposing flag even when releasing a child throws.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                try {
                    Destruct();
                } finally {
                    base.Dispose(true);
                }
            } else {
                try {
                    ReleaseResources();
                } finally {
                    base.Dispose(false);
                }
            }
        }
        /// <summary>
        /// With the default alpha of 1.0 and the default shadow opacity of 0.6, shadow children
        /// start at 0.6.
        /// </summary>
        private double m_alpha = 1.0;
        private string m_angle = string.Empty;
        private string m_defaultproxy = string.Empty;
        private string m_imagename = string.Empty;
        private string m_uvimagename = string.Empty;
        private string m_specularname = string.Empty;
        private string m_diffusename = string.Empty;

		/// <summary>
		/// Starts at -1 and is passed unchanged to the children and to SafeRead and ReadResource.
		/// </summary>
		private int m_input = -1;
		private bool m_allowvideo = false;
        private double m_sizex = 1.0;
        private double m_sizey = 1.0;
        private double m_positionx = 0.0;
        private double m_positiony = 0.0;
        private double m_rotx = 0.0;
        private double m_roty = 0.0;
        private double m_rotz = 0.0;

        /// <summary>
        /// Shadow defaults: opacity 0.6, with the R, G and B channels at 0 and A at 1.
        /// </summary>
        private bool m_shadowenabled = true;
        private double m_shadowopacity = 0.6;
        private double m_shadowR = 0.0;
        private double m_shadowG = 0.0;
        private double m_shadowB = 0.0;
        private double m_shadowA = 1.0;
        private bool m_keyable = false;

        private bool m_key_optional = true;


        #endregion
        /// <summary>
        /// Set by SetPreview and cleared by ReleaseResources; used here only for progress
        /// callbacks.
        /// </summary>
        private PreviewControl m_pc;

        /// <summary>
        /// Guard for ReleaseResources; once it is true, the group's children and buffers are not
        /// touched again.
        /// </summary>
        private bool m_destructed;

        private bool m_lock_aspect = true;
    }
}
