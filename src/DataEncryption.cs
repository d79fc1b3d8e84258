/// <summary>
/// Keeps stored numbers from being read or edited as plain text: the value is masked with a code
/// made from its key and followed by a check, so text it did not make decodes to 0.
/// </summary>
public class DataEncryption
{
	public static string Encryption(int value, string key)
	{
		int _keyCode = GetKeyCode(key);
		int _masked = value ^ _keyCode;
		return _masked.ToString("x8") + (_masked * 7 + _keyCode).ToString("x8");
	}

	public static int Decode(string str, string key)
	{
		int _keyCode = GetKeyCode(key);
		int _masked;
		int _check;
		if (str.Length != 16
		    || !int.TryParse(str.Substring(0, 8), System.Globalization.NumberStyles.HexNumber, null, out _masked)
		    || !int.TryParse(str.Substring(8), System.Globalization.NumberStyles.HexNumber, null, out _check)
		    || _check != _masked * 7 + _keyCode)
		{
			return 0;
		}
		return _masked ^ _keyCode;
	}

	static int GetKeyCode(string key)
	{
		int _code = 17;
		foreach (char c in key)
		{
			_code = _code * 31 + c;
		}
		return _code;
	}
}
