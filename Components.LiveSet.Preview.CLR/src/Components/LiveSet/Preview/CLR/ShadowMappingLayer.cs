/*
 * Wraps a native shadow-mapping layer as a serializable Layer that owns one UV image. LoadImages
 * stores a shared UV pointer and either selects it, for the name "mapping layer.dds", or loads the
 * named file under a root directory. Both Dispose paths end in ReleaseResources, which frees the
 * image and native object once.
 */
using Components.LiveSet.Preview.Clips;
using Components.LiveSet.Preview.layer;
using Components.LiveSet.Preview.mixers;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace Components.LiveSet.Preview.CLR
{
	[Serializable()]
	public class ShadowMappingLayer : Layer
	{
		/// <summary>
		/// Native object owned by this instance. Only ReleaseResources touches it here, passing it
		/// to Module1.mqx and Module1.delete.
		/// </summary>
		unsafe mapping_shadow *m_shadowmappinglayer;

		croppedimage m_uvfile;
		/// <summary>
		/// Overwritten by every LoadImages call and not freed by ReleaseResources.
		/// </summary>
		unsafe image_access *m_p_shared_uv;
		bool m_use_shared_uv;
		string m_uvimagename;
		string m_displayname;
		bool m_enabled;
		bool m_optional;
		float m_aspectratio;
		double m_fade;
		double m_alpha;
		int m_input;
		bool m_allowvideo;
		bool m_destructed;

		float m_cropleft;
		float m_croptop;
		float m_cropright;
		float m_cropbottom;

		[System.Xml.Serialization.XmlIgnore]
		public float AspectRatio { get { return m_aspectratio; } set { m_aspectratio = value; } }
		[System.Xml.Serialization.XmlAttribute]
		public double CropLeft { get { return m_cropleft; } }
		[System.Xml.Serialization.XmlAttribute]
		public double CropTop { get { return m_croptop; } }
		[System.Xml.Serialization.XmlAttribute]
		public double CropRight { get { return m_cropright; } }
		[System.Xml.Serialization.XmlAttribute]
		public double CropBottom { get { return m_cropbottom; } }
		[System.Xml.Serialization.XmlAttribute]
		public string FileName { get { return m_uvimagename; } set { m_uvimagename = value; } }
		[System.Xml.Serialization.XmlIgnore]
		public double Fade { get { return m_fade; } }
		[System.Xml.Serialization.XmlIgnore]
		public int VideoInput { get { return m_input; } }
		[System.Xml.Serialization.XmlIgnore]
		public bool AllowVideo { [return: MarshalAs(UnmanagedType.U1)] get { return m_allowvideo; } [param: MarshalAs(UnmanagedType.U1)] set { m_allowvideo = value; } }
		[System.Xml.Serialization.XmlIgnore]
		public double Alpha { get { return m_alpha; } }

		public unsafe void LoadImages(string RootDir, image_access* p_shared_uv)
		{
			m_p_shared_uv = p_shared_uv;
			// Both the root directory and the UV name must be non-empty. Otherwise the current
			// image and shared-UV choice stay as they were.
			if (RootDir != string.Empty && m_uvimagename != string.Empty)
			{

				m_uvfile?.Dispose(); m_uvfile = null; ;
				// The comparison is case-insensitive. A match leaves m_uvfile null, since the
				// shared image is used.
				if (m_uvimagename.ToLower() == "mapping layer.dds")
					m_use_shared_uv = true;
				else
				{
					m_use_shared_uv = false;
					// For example, root "media" and name "shadow.dds" give "media\shadow.dds".
					string uvfilename = RootDir + "\\" + m_uvimagename;
					m_uvfile = new croppedimage();
					m_uvfile.load(uvfilename);
				}
			}
		}

		/// <summary>
		/// Each finally block makes base.Dispose run even if ReleaseResources throws.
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
		private unsafe void ReleaseResources()
		{
			// The flag makes repeated calls harmless: the image and native object are released on
			// the first call only.
			if (!m_destructed)
			{
				m_uvfile?.Dispose(); m_uvfile = null;
				if (m_shadowmappinglayer != null)
				{
					Module1.mqx(m_shadowmappinglayer);
					Module1.delete(m_shadowmappinglayer, 656);
				}
				m_shadowmappinglayer = null;
				m_destructed = true;
			}
		}
	}
}
