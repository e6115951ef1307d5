using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the host's part for the first scene, mainMenu, then reads what the player does
/// on that screen from standard input, one command a line (see HostCommand).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", args[0]);
        }
        Console.WriteLine("Game data folder: " + Application.persistentDataPath);

        Engine.RegisterScene("mainMenu", MainMenuScene.Build);
        SceneManager.LoadScene("mainMenu");
        Engine.Step();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            HostCommand.Run(line);
        }
    }
}

public static class HostCommand
{
    /// <summary>
    /// Runs one command: "wait SECONDS" runs game time, "type FIELD TEXT" types into the named input
    /// field, and "[OBJECT.]HANDLER [ARGUMENT]" calls a public handler of a component, as its button
    /// would; without OBJECT the first active component that has the handler takes it.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : null;
        if (words[0] == "" || words[0].StartsWith("#"))
        {
            return;
        }
        if (words[0] == "wait")
        {
            Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
            return;
        }
        try
        {
            if (words[0] == "type")
            {
                string[] field = argument.Split(' ', 2);
                GameObject.Find(field[0]).GetComponent<InputField>().text = field.Length > 1 ? field[1] : "";
            }
            else
            {
                Call(words[0], argument);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
        }
        Engine.Step();
    }

    private static void Call(string handler, string argument)
    {
        string[] target = handler.Split('.');
        Component[] candidates = target.Length > 1
            ? Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.name == target[0]).ToArray()
            : Object.FindObjectsOfType<MonoBehaviour>();
        string method = target[target.Length - 1];
        int arity = argument == null ? 0 : 1;
        foreach (Component component in candidates)
        {
            MethodInfo m = component.GetType().GetMethods()
                .FirstOrDefault(mi => mi.Name == method && mi.GetParameters().Length == arity && mi.DeclaringType.Assembly != typeof(Object).Assembly);
            if (m != null)
            {
                object[] args = arity == 0 ? new object[0] : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                m.Invoke(component, args);
                return;
            }
        }
        Console.WriteLine("No handler " + handler + (argument == null ? "" : " taking an argument"));
    }
}
