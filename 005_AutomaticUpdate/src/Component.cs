/*
 * Holds the description of one updatable component as plain strings, plus region, OS and model
 * filter objects. The constructor creates those three objects, and their setters then update them
 * in place. Nothing here parses or checks a value.
 */
using System;

namespace AutomaticUpdate
{
	public class Component
	{
		private string componentid;
		private string filename;
		private string version;
		private string filesize;
		private string downloadaction;
		private string installaction;
		private string exceptionaction;
		private string priority;
		private string errorurl;
		private Region region;
		private OS os;
		private Model model;
		/// <summary>
		/// Starts as an empty untyped ArrayList rather than null, so items must be cast when read.
		/// </summary>
		public System.Collections.ArrayList DownloadList = new System.Collections.ArrayList();
			public string ComponentID
			{
				set
				{
					componentid = value;
				}

				get
				{
					return componentid;
				}
			}

			public string FileName
			{
					set
					{
						filename = value;
					}
					get
					{
						return filename;
					}
			}

			public string Version
			{
					set
					{
						version = value;
					}
					get
					{
						return version;
					}
			}

			public string FileSize
			{
					set
					{
						filesize = value;
					}
					get
					{
						return filesize;
					}
			}

			public string DownloadAction
			{
					set
					{
						downloadaction = value;
					}
					get
					{
						return downloadaction;
					}
			}

			public string InstallAction
			{
					set
					{
						installaction = value;
					}
					get
					{
						return installaction;
					}
			}

			public string ExceptionAction
			{
					set
					{
						exceptionaction = value;
					}
					get
					{
						return exceptionaction;
					}
			}

			public string Priority
			{
					set
					{
						priority = value;
					}
					get
					{
						return priority;
					}
			}

			public string ErrorUrl
			{
					set
					{
						errorurl = value;
					}
					get
					{
						return errorurl;
					}
			}

			/// <summary>
			/// The setter copies Inclusive and sRegion into the object made by the constructor
			/// instead of keeping the passed reference, so later edits to the caller's object are
			/// not seen here. A null value throws NullReferenceException.
			/// </summary>
			public Region rRegion
			{
					set
					{
						region.Inclusive = value.Inclusive;
						region.sRegion = value.sRegion;
					}
					get
					{
						return region;
					}
			}

			/// <summary>
			/// Works like rRegion: the getter hands out this component's own OS object, so edits
			/// made through it change the component.
			/// </summary>
			public OS oOs
			{
					set
					{
						os.Inclusive = value.Inclusive;
						os.sOs = value.sOs;
					}
					get
					{
						return os;
					}
			}
			public Model mModel
			{
					set
					{
						model.Inclusive = value.Inclusive;;
						model.sModel = value.sModel;
					}
					get
					{
						return model;
					}
			}
		/// <summary>
		/// The setters above copy into these objects, so they would dereference null if these were
		/// not created first.
		/// </summary>
		public Component()
		{
			region = new Region();
			os = new OS();
			model = new Model();
		}

	}
}
