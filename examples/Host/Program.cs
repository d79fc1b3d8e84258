// Host: the start of the game in place of the Unity player. It builds the scene, then reads commands
// from standard input and runs frames after each:
//   Name.Method args    a public method of an object or component named Name (Name:1 the second
//                       match), or of a static class, e.g. PlayerInformation.SetBestFloor 5
//   Name.member[=value] reads or sets a field or property
//   key P               presses a key for the next frame
//   wait SECONDS        runs frames for that long
//   show [Name]         the active objects as a tree: positions, label texts, colours, camera
//                       sizes, and the grid as a map
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	static GameObject scene;

	public static void Main()
	{
		scene = SceneBuilder.Build();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line);
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			Application.RunFrames(0.02f);
		}
	}

	static void Run(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		if (words[0] == "wait")
		{
			Application.RunFrames(float.Parse(rest));
		}
		else if (words[0] == "key")
		{
			Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
		}
		else if (words[0] == "show")
		{
			Show(rest.Length == 0 ? scene : Find(rest, null).gameObject, 0);
		}
		else if (line.Contains("=") && !line.Contains(" "))
		{
			string[] assignment = line.Split(new char[] { '=' }, 2);
			Access(assignment[0], assignment[1]);
		}
		else
		{
			Call(words[0], rest);
		}
	}

	static void Call(string target, string rest)
	{
		int dot = target.LastIndexOf('.');
		string methodName = target.Substring(dot + 1);
		Component component = Find(target.Substring(0, dot), methodName);
		Type type = component != null ? component.GetType() : StaticType(target.Substring(0, dot));
		if (!type.GetMethods(Flags).Any(m => m.Name == methodName) && rest.Length == 0)
		{
			Access(target, null);
			return;
		}
		string[] args = rest.Length == 0 ? new string[0] : rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		foreach (MethodInfo method in type.GetMethods(Flags).Where(m => m.Name == methodName))
		{
			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length == 1 && parameters[0].ParameterType == typeof(string))
			{
				args = new string[] { rest };
			}
			if (args.Length > parameters.Length || parameters.Skip(args.Length).Any(p => !p.IsOptional))
			{
				continue;
			}
			object[] values = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				values[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
			}
			object result = method.Invoke(method.IsStatic ? null : component, values);
			if (method.ReturnType != typeof(void))
			{
				Console.WriteLine(result);
			}
			return;
		}
		throw new Exception("no method " + target + " taking " + args.Length + " arguments");
	}

	static void Access(string target, string value)
	{
		int dot = target.LastIndexOf('.');
		string memberName = target.Substring(dot + 1);
		Component component = Find(target.Substring(0, dot), memberName);
		Type type = component != null ? component.GetType() : StaticType(target.Substring(0, dot));
		FieldInfo field = type.GetField(memberName, Flags);
		PropertyInfo property = type.GetProperty(memberName, Flags);
		if (field == null && property == null)
		{
			throw new Exception("no member " + target);
		}
		Type memberType = field != null ? field.FieldType : property.PropertyType;
		if (value != null)
		{
			if (field != null)
			{
				field.SetValue(component, Convert(value, memberType));
			}
			else
			{
				property.SetValue(component, Convert(value, memberType));
			}
		}
		object current = field != null ? field.GetValue(component) : property.GetValue(component);
		Console.WriteLine(target + " = " + (current is UnityEngine.Object ? ((UnityEngine.Object)current).name : current));
	}

	/// <summary>
	/// The components, in the scene's order, of objects named name or of type name that have the
	/// member; name:N takes the N-th from 0. Null when none does (a static class).
	/// </summary>
	static Component Find(string name, string memberName)
	{
		int index = 0;
		if (name.Contains(":"))
		{
			index = int.Parse(name.Substring(name.IndexOf(':') + 1));
			name = name.Substring(0, name.IndexOf(':'));
		}
		List<Component> found = new List<Component>();
		Collect(scene.transform, name, memberName, found);
		if (found.Count == 0 && StaticType(name) == null)
		{
			throw new Exception("nothing named " + name);
		}
		return found.Count > index ? found[index] : null;
	}

	static void Collect(Transform t, string name, string memberName, List<Component> found)
	{
		foreach (Component c in t.gameObject.GetComponents<Component>())
		{
			if ((c.gameObject.name == name || c.GetType().Name == name) && (memberName == null || c.GetType().GetMember(memberName, Flags).Length > 0))
			{
				found.Add(c);
				if (memberName == null)
				{
					break;
				}
			}
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Collect(t.GetChild(i), name, memberName, found);
		}
	}

	static Type StaticType(string name)
	{
		return typeof(GameManager).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + name);
	}

	static object Convert(string text, Type type)
	{
		if (type.IsEnum)
		{
			return Enum.Parse(type, text);
		}
		return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	static void Show(GameObject go, int depth)
	{
		if (!go.activeSelf)
		{
			return;
		}
		string line = new string(' ', depth * 2) + go.name + " " + go.transform.localPosition;
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UILabel)
			{
				line += " \"" + ((UILabel)c).text + "\"";
			}
			if (c is UIWidget && !((UIWidget)c).color.Equals(Color.white))
			{
				line += " " + ((UIWidget)c).color;
			}
			if (c is Camera)
			{
				line += " size " + ((Camera)c).orthographicSize.ToString("0.##");
			}
			if (c is Behaviour && !((Behaviour)c).enabled && !(c is UITweener))
			{
				line += " " + c.GetType().Name + " off";
			}
		}
		Console.WriteLine(line);
		GridsManager gridsManager = go.GetComponent<GridsManager>();
		if (gridsManager != null)
		{
			// The grid as a map: '.' free, '#' occupied, 'x' abandoned.
			foreach (Array2D row in gridsManager.gridsArray2D)
			{
				Console.WriteLine(new string(' ', depth * 2 + 2) + string.Concat(row.grids.Select(g => g.abandoned ? 'x' : g.occupy ? '#' : '.')));
			}
			return;
		}
		for (int i = 0; i < go.transform.childCount; i++)
		{
			Show(go.transform.GetChild(i).gameObject, depth + 1);
		}
	}
}
