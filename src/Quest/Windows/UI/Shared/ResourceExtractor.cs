/*
 * Loads images, icons and strings from the embedded resource named after the assembly plus
 * ".Resources.Resource.resources". The assembly, stream and ResourceSet are static, so all
 * instances share them. Init loads them lazily on the first lookup and reuses them afterwards.
 * Each getter returns null when loading fails, the name is unknown, or the object has a different
 * type.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace Quest.Windows.UI.Shared
{
	internal class ResourceExtractor
	{
		//-----------------------------------------------------------------
		//static functions

		private static Assembly	m_Assembly;
		private static ResourceSet	m_resSet;
		private static Stream	m_stream;

		//-----------------------------------------------------------------

		//===============================================================
		//constructors
		static ResourceExtractor()
		{
		}
        /// <summary>
        /// The assembly is stored statically, so it affects every lookup, but only until Init has
        /// built the resource set.
        /// </summary>
        public ResourceExtractor(System.Reflection.Assembly _Assembly)
        {
            m_Assembly = _Assembly;
        }
		public ResourceExtractor()
		{
		}
		//===============================================================
		public static  Image GetImageFromResources(string _sResourceName)
		{
			Image result	= null;
			if (Init())
			{
				result = m_resSet.GetObject(_sResourceName) as Image;
			}
			return result;
		}
		public static Icon GetIconFromResources(string _sResourceName)
		{
			Icon result	= null;
			if (Init())
			{
				result = m_resSet.GetObject(_sResourceName) as Icon;
			}
			return result;
		}
		//===============================================================
        protected static bool Init()
        {
            // Once the set is loaded, later calls skip straight to the result; while the resource
            // is missing, every call tries again.
            if (m_resSet == null)
            {
                if (m_Assembly == null)
                {
                    m_Assembly = Assembly.GetExecutingAssembly();
                }
                // For example, an assembly named "Tools" is read from
                // "Tools.Resources.Resource.resources".
                string resName = m_Assembly.GetName().Name + ".Resources.Resource.resources";
                if (m_stream == null)
                {
                    m_stream = m_Assembly.GetManifestResourceStream(resName);
                }
                if (m_resSet == null)
                {
                    if (m_stream != null)
                    {
                        m_resSet = new ResourceSet(m_stream);
                    }
                }
            }
            return m_resSet != null;
        }

		//===============================================================	
	
		public static string GetStringFromResources( string _sResourceName, params string[] args)
		{
			// Formatting applies only when arguments are given: "Job {0}" with "A" becomes "Job
			// A", and without arguments the braces stay as stored.
			string result = null;
			if (Init())
			{
				result=m_resSet.GetObject(_sResourceName) as string;
			}
			if(result!=null)
				if(args.Length>0)
					result=String.Format(result,args);
			return result;
		}

		//-----------------------------------------------------------------

	}
}
