// Stand-in for the game's status server, reached by js5World.cxRequestUploadStatus when a creature dies.
// The server is not rebuilt and nothing is sent: the record is printed as "UPLOAD <field>=<value> ...".
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public static class js5StatusServer
{
	public static IEnumerator Upload(IEnumerable<KeyValuePair<string, object>> record)
	{
		StringBuilder line = new StringBuilder("UPLOAD");
		foreach (KeyValuePair<string, object> field in record)
			line.Append(' ').Append(field.Key).Append('=').Append(System.Convert.ToString(field.Value, CultureInfo.InvariantCulture));
		UnityEngine.Engine.Out.WriteLine(line.ToString());
		yield break;
	}
}
