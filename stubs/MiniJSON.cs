// Stand-in for the MiniJSON decoder: hands the text on to System.Text.Json, and gives arrays as
// ArrayList, objects as Hashtable, numbers as double.
using System.Collections;
using System.Linq;
using System.Text.Json;

public class MiniJSON
{
	public static object jsonDecode( string json )
	{
		using( JsonDocument doc = JsonDocument.Parse( json ) )
			return convert( doc.RootElement );
	}

	static object convert( JsonElement e )
	{
		switch( e.ValueKind )
		{
		case JsonValueKind.Array: return new ArrayList( e.EnumerateArray().Select( convert ).ToArray() );
		case JsonValueKind.Object: return new Hashtable( e.EnumerateObject().ToDictionary( p => p.Name, p => convert( p.Value ) ) );
		case JsonValueKind.String: return e.GetString();
		case JsonValueKind.Number: return e.GetDouble();
		case JsonValueKind.True: return true;
		case JsonValueKind.False: return false;
		}
		return null;
	}
}
