/*
 * Wraps a native mapping layer as a serializable Layer. The layer's procamp colour settings are
 * exposed as double properties, and the UV, diffuse and specular images it uses are loaded from
 * disk. The file-name properties are set first, and LoadImages then builds the images under a root
 * directory. A UV name of "mapping layer.dds" selects the shared UV image passed in instead of a
 * per-layer file. Both Dispose paths end in ReleaseResources, which frees the images and native
 * objects this instance holds, once only.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using FrameWork.Bitmaps.io;
using FrameWork.Data.Switcher;
using Components.LiveSet.Preview.Clips;
using Components.LiveSet.Preview.layer;
using Components.LiveSet.Preview.mixers;

namespace Components.LiveSet.Preview.CLR
{
	[Serializable]
	public class MappingLayerEx: Layer
	{
		/// <summary>
		/// Native layer object owned by this instance. Every procamp property passes it to Module1,
		/// and ReleaseResources hands it to Module1.mpe and Module1.delete before nulling it.
		/// </summary>
		unsafe mapping_ex *m_mappinglayer;

		croppedimage m_uvfile;
		croppedimage m_specfile;
		croppedimage m_difffile;
		/// <summary>
		/// Overwritten by each LoadImages call, even one with an empty root directory.
		/// ReleaseResources does not free it.
		/// </summary>
		unsafe image_access *m_p_shared_uv;
		/// <summary>
		/// True only after LoadImages sees the shared UV name. In that case m_uvfile is left null.
		/// </summary>
		bool m_use_shared_uv;
		string m_imagename;
		string m_uvimagename;
		string m_specularname;
		string m_diffusename;
		float m_aspectratio;
		unsafe read_with_info *m_colorinfo;
		double m_fade;
		double m_alpha;
		int m_input;
		bool m_allowvideo;
		eProxyType m_proxytype;
		bool m_additive;
		/// <summary>
		/// Makes ReleaseResources run its body once, so a second Dispose call frees nothing twice.
		/// </summary>
		bool m_destructed;

		float m_cropleft;
		float m_croptop;
		float m_cropright;
		float m_cropbottom;

		[System.Xml.Serialization.XmlAttribute]
		public float AspectRatio { get { return m_aspectratio; } set { m_aspectratio = value; } }
		/// <summary>
		/// The crop edges are stored as float and widened to double on read. Having no setters,
		/// they change only inside this class.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public double CropLeft { get { return m_cropleft; } }
		[System.Xml.Serialization.XmlAttribute]
		public double CropTop { get { return m_croptop; } }
		[System.Xml.Serialization.XmlAttribute]
		public double CropRight { get { return m_cropright; } }
		[System.Xml.Serialization.XmlAttribute]
		public double CropBottom { get { return m_cropbottom; } }
		[System.Xml.Serialization.XmlAttribute]
		public string ProxyName { get { return m_imagename; } set { m_imagename = value; } }
		[System.Xml.Serialization.XmlAttribute]
		public string FileName { get { return m_uvimagename; } set { m_uvimagename = value; } }
		[System.Xml.Serialization.XmlAttribute]
		public string SpecularImage { get { return m_specularname; } set { m_specularname = value; } }
		[System.Xml.Serialization.XmlAttribute]
		public string DiffuseImage { get { return m_diffusename; } set { m_diffusename = value; } }
		[System.Xml.Serialization.XmlIgnore]
		public double Fade { get { return m_fade; } }
		[System.Xml.Serialization.XmlAttribute]
		public int VideoInput { get { return m_input; } }
		/// <summary>
		/// MarshalAs U1 makes the bool cross to native code as a single byte.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public bool AllowVideo { [return: MarshalAs(UnmanagedType.U1)] get { return m_allowvideo; } [param: MarshalAs(UnmanagedType.U1)] set { m_allowvideo = value; } }
		[System.Xml.Serialization.XmlAttribute]
		public double Alpha { get { return m_alpha; } }
		/// <summary>
		/// Each of the nine colour properties follows one pattern. It casts m_mappinglayer to
		/// input_settings_procamp_type* and reads or writes through a Module1 getter/setter pair,
		/// converting between double and float.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public unsafe double Contrast
		{
			get
			{
				float result = 1.0f;
				result = Module1.mkc((input_settings_procamp_type*)m_mappinglayer);
				return result;
			}
			set
			{
				// The double is narrowed to float, so 1.1 is stored as the nearest float, about
				// 1.10000002.
				Module1.mkd((input_settings_procamp_type*)m_mappinglayer, (float)value);
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public unsafe double ContrastMid
		{
			get
			{
				float result = 0.5f;
				result = Module1.mke((input_settings_procamp_type*)m_mappinglayer);
				return result;
			}
			set
			{
				Module1.mkf((input_settings_procamp_type*)m_mappinglayer, (float)value);
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public unsafe double Brightness
		{
			get
			{
				float result = 0;
				result = Module1.mkg((input_settings_procamp_type*)m_mappinglayer);
				return result;
			}
			set
			{
				Module1.mkh((input_settings_procamp_type*)m_mappinglayer, (float)value);
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public unsafe double Saturation
		{
			get
			{
				float result = 1.0f;
				result = Module1.mki((input_settings_procamp_type*)m_mappinglayer);
				return result;
			}
			set
			{
				Module1.mkj((input_settings_procamp_type*)m_mappinglayer, (float)value);
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public unsafe double Hue
		{
			get
			{
				float result = 0;
				result = Module1.mkk((input_settings_procamp_type*)m_mappinglayer);
				return result;
			}
			set
			{
				Module1.mkl((input_settings_procamp_type*)m_mappinglayer, (float)value);
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public unsafe double UOffset
		{
			get
			{
				float result = 0;
				result = Module1.mkm((input_settings_procamp_type*)m_mappinglayer);
				return result;
			}
			set
			{
				Module1.mkn((input_settings_procamp_type*)m_mappinglayer, (float)value);
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public unsafe double VOffset
		{
			get
			{
				float result = 0;
				result = Module1.mko((input_settings_procamp_type*)m_mappinglayer);
				return result;
			}
			set
			{
				Module1.mkp((input_settings_procamp_type*)m_mappinglayer, (float)value);
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public unsafe double UGain
		{
			get
			{
				float result = 0;
				result = Module1.mkq((input_settings_procamp_type*)m_mappinglayer);
				return result;
			}
			set
			{
				Module1.mkr((input_settings_procamp_type*)m_mappinglayer, (float)value);
			}
		}
		[System.Xml.Serialization.XmlAttribute]
		public unsafe double VGain
		{
			get
			{
				float result = 0;
				result = Module1.mks((input_settings_procamp_type*)m_mappinglayer);
				return result;
			}
			set
			{
				Module1.mkt((input_settings_procamp_type*)m_mappinglayer, (float)value);
			}
		}

		/// <summary>
		/// Stores the shared UV pointer, then reloads only the images whose names are non-empty. An
		/// empty name keeps the previously loaded image and the previous shared-UV choice.
		/// </summary>
		public unsafe void LoadImages(string RootDir, image_access* p_shared_uv)
		{
			m_p_shared_uv = p_shared_uv;
			if (RootDir != string.Empty)
			{

				if (m_uvimagename != string.Empty)
				{
					// The old image is disposed before replacement so its resources are not held
					// twice.
					m_uvfile?.Dispose(); m_uvfile = null; ;
					// ToLower makes the match case-insensitive, so "Mapping Layer.DDS" also
					// selects the shared UV image.
					if (m_uvimagename.ToLower() == "mapping layer.dds")
						m_use_shared_uv = true;
					else
					{
						m_use_shared_uv = false;
						m_uvfile = new croppedimage();
						string uvfilename = RootDir + "\\" + m_uvimagename;
						m_uvfile.load(uvfilename);
					}

				}

				if (m_diffusename != string.Empty)
				{
					m_difffile?.Dispose(); m_difffile = null; ;
					m_difffile = new croppedimage();
					string difffilename = RootDir + "\\" + m_diffusename;
					m_difffile.load(difffilename);
				}

				if (m_specularname != string.Empty)
				{
					m_specfile?.Dispose(); m_specfile = null; ;
					m_specfile = new croppedimage();
					string specfilename = RootDir + "\\" + m_specularname;
					m_specfile.load(specfilename);
				}
			}
		}
		/// <summary>
		/// The finally blocks make base.Dispose run even if releasing native resources throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
				try
				{
					Destruct();
				}
				finally { base.Dispose(true); }
			else
				try
				{
					ReleaseResources();
				}
				finally { base.Dispose(false); }
		}
		unsafe private void Destruct()
		{
			ReleaseResources();
		}
		/// <summary>
		/// Releases in a fixed order: the colour-info object, then the three images, then the
		/// native layer, whose pointer is nulled.
		/// </summary>
		private unsafe void ReleaseResources()
		{
			if (!m_destructed)
			{
				// The colour-info object goes through Module1.mos and then Module1.mox. The
				// m_destructed flag, not a null reset, keeps this from repeating.
				if (m_colorinfo != null)
				{
					Module1.mos(m_colorinfo);
					Module1.mox(m_colorinfo);
				}
				m_uvfile?.Dispose(); m_uvfile = null;
				m_specfile?.Dispose(); m_specfile = null;
				m_difffile?.Dispose(); m_difffile = null;
				if (m_mappinglayer != null)
				{
					Module1.mpe(m_mappinglayer);
					Module1.delete(m_mappinglayer, 400);
				}
				m_mappinglayer = null;

				m_destructed = true;
			}
		}
	}
}
