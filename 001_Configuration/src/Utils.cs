using System;
using System.Runtime.InteropServices;

namespace Configuration
{
	public class Utils
	{
		public Utils()
		{
		}
		/// <summary>
		/// Given any structure, statement will return the raw data
		/// The structure must be defined like:
		/// [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
		/// struct myStructure{	...
		/// DO NOT transfer strings: this will work only for fixed sized structures
		/// use StructLayoutAttribute to change orientation/seq
		/// </summary>
		/// <param name="anything">Object of some type</param>
		/// <returns></returns>
		public static byte[] RawSerialize( object anything )
		{ 
			// The size comes from the marshalled layout, not the managed object, so Pack and field
			// attributes change it.
			int rawsize = Marshal.SizeOf( anything ); 
			IntPtr buffer = Marshal.AllocHGlobal( rawsize ); 
			// false because the buffer is freshly allocated and holds no earlier structure to
			// release.
			Marshal.StructureToPtr( anything, buffer, false ); 
			byte[] rawdata = new byte[ rawsize ]; 
			Marshal.Copy( buffer, rawdata, 0, rawsize ); 
			Marshal.FreeHGlobal( buffer ); 
			return rawdata; 
		} 
		/// <summary>
		/// Deserialize a raw data array to an object
		/// NOTE the raw data from position on must hold the type passed
		/// or it will not work
		/// note: the structure/type must have attributes defined for it
		/// see RawSerialize for an example
		/// </summary>
		/// <param name="rawData">[IN] Raw data</param>
		/// <param name="position">[IN] Position for structure to start</param>
		/// <param name="anyType">[IN] Type of structure/class to create (see note above)</param>
		/// <returns>[OUT] A new object of the correct type or NULL if failed</returns>
		public static object RawDeserialize( byte [] rawData,int position,  System.Type anyType )
		{ 
			int rawsize = Marshal.SizeOf( anyType ); 
			// Returns null when fewer than rawsize bytes remain from position, e.g. a 10-byte
			// array, position 4 and an 8-byte struct.
			if( rawsize > rawData.Length - position ) 
				return null; 
			IntPtr buffer = Marshal.AllocHGlobal( rawsize ); 
			Marshal.Copy( rawData, position, buffer, rawsize ); 
			// PtrToStructure copies into a new managed object, so freeing the buffer afterwards is
			// fine.
			object retobj = Marshal.PtrToStructure( buffer, anyType ); 
			Marshal.FreeHGlobal( buffer ); 
			return retobj; 
		}


	}
}
