/*
 * Gzips a byte array into a new array, and unpacks such an array back, both wholly in memory.
 */
using System.IO;
using System.IO.Compression;

/// <summary>
/// Gzip for the saved player data.
/// </summary>
public static class CompressionHelper
{
	public static byte[] CompressBytes( byte[] data )
	{
		MemoryStream output = new MemoryStream();
		using( GZipStream zip = new GZipStream( output, CompressionMode.Compress ) )
		{
			zip.Write( data, 0, data.Length );
		}
		// The array is read only after the using block, because disposing the gzip stream writes
		// its last block and footer; ToArray still works on the memory stream it closed.
		return output.ToArray();
	}

	public static byte[] DecompressBytes( byte[] data )
	{
		MemoryStream output = new MemoryStream();
		using( GZipStream zip = new GZipStream( new MemoryStream( data ), CompressionMode.Decompress ) )
		{
			zip.CopyTo( output );
		}
		return output.ToArray();
	}
}
