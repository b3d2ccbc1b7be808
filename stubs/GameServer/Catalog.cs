// Stands in for the game server's item catalogue: the game's own src/Data/DataManager.json and its
// ability types and default steps (src/BaseAbility.cs), built in, read for the item that
// REQ_EQUIP_ITEM_BUY names by its _ITEMCODE.
using System;
using System.IO;
using System.Text.RegularExpressions;

public static class Catalog
{
	static readonly string[] g_strCates = { "Body", "Wing", "Option", "Special" };
	static readonly string[] g_strGrades = { "None", "D", "C", "B", "A", "S", "SS", "SS1", "SS2", "SS3" };

	/// <summary>The item's category (0 Body .. 3 Special) and a new one's code as BaseEquipment.GetItemCode writes it.</summary>
	public static bool Find(ushort _sItemCode, out ushort _sCate, out string _strCode)
	{
		_sCate = 0;
		_strCode = null;
		string strSource = Resource("BaseAbility.cs");
		string[] types = Regex.Replace(Regex.Match(strSource, "enum eBaseAbilityType\\s*\\{([^}]*)\\}").Groups[1].Value, "//[^\n]*|\\s", "").Split(',');
		foreach (string line in Resource("DataManager.json").Split('\n'))
		{
			if (!line.Contains("\"_ITEMCODE\":" + _sItemCode + ",") || Array.IndexOf(g_strCates, Field(line, "_CateName")) < 0)
				continue;
			_sCate = (ushort)Array.IndexOf(g_strCates, Field(line, "_CateName"));
			string ability = string.Empty, level = string.Empty;
			MatchCollection abilities = Regex.Matches(Regex.Match(line, "\"_ExtendAbility\":\\[[^\\]]*").Value, "\\{[^}]*\\}");
			for (int i = 0; i < abilities.Count; i++)
			{
				ability += Array.IndexOf(types, Field(abilities[i].Value, "_type")).ToString("00");
				if (i < 2) level += (Number(abilities[i].Value, "_DefaultStep", Number(strSource, "_DefaultStep", 0, " = ")) + Number(abilities[i].Value, "_Step", Number(strSource, "_Step", 0, " = "))).ToString("00");
			}
			for (int i = abilities.Count; i < 2; i++) ability += "00";
			if (abilities.Count == 0) level = "00";
			_strCode = Field(line, "_ID") + Array.IndexOf(g_strGrades, Field(line, "eEquipGrade")) + Number(line, "_ColorIndex", 0).ToString("00") + ability + level;
			return true;
		}
		return false;
	}

	static string Resource(string _strName)
	{
		return new StreamReader(typeof(Catalog).Assembly.GetManifestResourceStream(_strName)).ReadToEnd();
	}

	static string Field(string _strJson, string _strName)
	{
		return Regex.Match(_strJson, "\"" + _strName + "\":\"([^\"]*)\"").Groups[1].Value;
	}

	static int Number(string _strJson, string _strName, int _nDefault, string _strIs = "\":")
	{
		Match m = Regex.Match(_strJson, _strName + _strIs + "(-?\\d+)");
		return m.Success ? int.Parse(m.Groups[1].Value) : _nDefault;
	}
}
