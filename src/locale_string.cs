/// <summary>
/// A row of the language pack: its key, then the text in English, Italian and three spare columns.
/// </summary>
public class locale_string
{
	public string name;
	public string[] text;

	public void set( string key, string eng, string it, string x, string y, string z )
	{
		name = key;
		text = new string[] { eng, it, x, y, z };
	}
}
