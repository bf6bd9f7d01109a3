// The start program: it does Unity's part (scene files, player loop, input) for the game's scripts.
// This file reads the player's typed commands: waits, taps on buttons, keys, and a look at the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
	public static void Run(string line, TextWriter output)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		try
		{
			switch (words[0])
			{
				case "wait": EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
				case "call": Call(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null, output); break;
				case "type": Type(words[1], string.Join(" ", words.Skip(2)), output); break;
				case "key": EngineHost.PressKey(Key(words[1])); EngineHost.Frame(); break;
				case "hold": EngineHost.HoldKey(Key(words[1])); break;
				case "release": EngineHost.ReleaseKey(Key(words[1])); break;
				case "show": Show(output); break;
				default: output.WriteLine("error: unknown command " + words[0]); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			output.WriteLine("error: " + line.Trim() + ": " + e.Message);
		}
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	/// <summary>A tap on a button wired to the handler METHOD of a component on OBJECT, if a player
	/// can tap that button now; a toggle first takes the value it is tapped to.</summary>
	static void Call(string objectName, string methodName, string arg, TextWriter output)
	{
		Tap tap = Tappable(objectName, methodName);
		int count = arg == null ? 0 : 1;
		MethodInfo method = tap == null ? null : tap.target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == count && !m.IsGenericMethod);
		if (method == null)
		{
			output.WriteLine("error: no button to tap now for " + objectName + "." + methodName + (count == 0 ? "()" : "(arg)"));
			return;
		}
		object[] args = count == 0 ? null : new[] { Parse(arg, method.GetParameters()[0].ParameterType) };
		Toggle toggle = tap.GetComponent<Toggle>();
		if (toggle != null && args != null && args[0] is bool on) toggle.isOn = on;
		try { method.Invoke(tap.target, args); }
		catch (TargetInvocationException e) { output.WriteLine("error: " + objectName + "." + methodName + ": " + e.InnerException); }
	}

	/// <summary>A wiring of the handler on OBJECT (a text box's own, for a null handler) that can be tapped now.</summary>
	static Tap Tappable(string objectName, string methodName)
	{
		return UnityEngine.Object.FindObjectsOfType<Tap>().FirstOrDefault(t => t.method == methodName &&
			(methodName == null ? t.gameObject : t.target.gameObject).name == objectName && t.CanTap());
	}

	/// <summary>Types the text into the text box OBJECT, if a player can reach it now.</summary>
	static void Type(string objectName, string text, TextWriter output)
	{
		Tap box = Tappable(objectName, null);
		if (box == null) output.WriteLine("error: no text box to type in now: " + objectName);
		else box.GetComponent<InputField>().text = text;
	}

	static object Parse(string arg, Type type)
	{
		if (type == typeof(bool)) return bool.Parse(arg);
		if (type == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
		if (type == typeof(string)) return arg;
		throw new ArgumentException("cannot pass an argument of type " + type.Name);
	}

	/// <summary>The screen: scene number, each active Text, each active Animator's state and bools,
	/// then each active Toggle and sound.</summary>
	static void Show(TextWriter output)
	{
		output.WriteLine("scene " + EngineHost.Scene);
		GameObject[] active = EngineHost.Objects.Where(o => o.activeInHierarchy).ToArray();
		foreach (GameObject o in active)
		{
			Text text = o.GetComponent<Text>();
			if (text != null) output.WriteLine(o.name + ": " + (text.text ?? "").Replace("\n", "\\n"));
		}
		foreach (GameObject o in active)
		{
			Animator animator = o.GetComponent<Animator>();
			if (animator != null)
				output.WriteLine(o.name + " [" + animator.CurrentState + "]" +
					string.Concat(animator.Bools.Select(b => " " + b.Key + "=" + (b.Value ? "true" : "false"))));
		}
		foreach (GameObject o in active)
		{
			Toggle toggle = o.GetComponent<Toggle>();
			if (toggle != null) output.WriteLine(o.name + " toggle=" + (toggle.isOn ? "on" : "off"));
		}
		foreach (AudioSource s in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			output.WriteLine(s.gameObject.name + " sound " + (s.clip != null ? s.clip.name : "none") + " volume=" +
				s.volume.ToString("0.00", CultureInfo.InvariantCulture) + (s.isPlaying ? " playing" : " stopped") + (s.enabled ? "" : " off"));
	}
}
