/*
 * Wraps a directory path in a notify property whose validation requires a non-blank path to a
 * directory that exists.
 */
using System;
using System.IO;
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    class DirectoryInfo : IDirectoryInfo
    {
        public NotifyProperty<string> FullPathProperty { get; internal set; }

        public string FullPath { get { return FullPathProperty.Value; } }

		public DirectoryInfo( string fullPath = null )
		{
			NotifyProperty.SetNewInstance( this );

            FullPathProperty.Value = fullPath;
			// The handler is attached after the initial value is set, so Check does not validate
			// that first assignment.
			FullPathProperty.OnValidation += (o,e)=>{ Check(); };
		}

        public void Check()
        {
			if( string.IsNullOrWhiteSpace( FullPath ) ) {
				throw new Exception( Properties.Resources.Msg_Select_Folder );
			}

			if( !Directory.Exists( FullPath ) ) {
				throw new DirectoryNotFoundException( string.Format( Properties.Resources.Msg_NotFound_Folder, FullPath ) );
			}
        }
    }
}
