/*
 * Holds one bundle's name, type, data version and CRC-32 string, set by the constructor and
 * writable afterwards.
 */
using MiniJSON;


class download_file {
	public download_file( string bundleName, string type, string dataVersion,string crc32)
	{
		this.bundleName = bundleName;
		this.dataVersion = dataVersion;
		this.type = type;
		this.crc32 = crc32;
	}
	public string bundleName { get; set;}
	public string dataVersion { get;set; } 
	public string crc32 { get; set; }
	public string type { get; set;}
}
