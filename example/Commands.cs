/*
 * Parses one typed line and acts on the running scene. Click, tap and key act and then advance one
 * engine frame so scripts see the input, wait advances frames, and show prints active panels and
 * texts. Run catches every exception and prints it as one line, so a bad command does not end the
 * input loop.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns a typed command into the player's input: click, tap, key, wait and show (README.md).
/// </summary>
public static class Commands
{
    public static void Run(string Line)
    {
        // Doubled spaces make no blank words, and an empty or all-space line does nothing.
        string[] Words = Line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (Words.Length == 0)
        {
            return;
        }
        try
        {
            switch (Words[0])
            {
                case "click":
                    // Two words press the object through its pointer handlers, and three or four
                    // call a named method. A lone "click" reaches the else branch, fails on
                    // Words[1] and is printed by the catch below.
                    if (Words.Length == 2)
                    {
                        Press(Find(Words[1]));
                    }
                    else
                    {
                        Click(Find(Words[1]), Words[2], Words.Length > 3 ? Words[3] : null);
                    }
                    Engine.Frame();
                    break;
                case "tap":
                    // The click set here is cleared at the end of the following frame, so scripts
                    // see it for exactly one frame.
                    Input.Click(Find(Words[1]).transform.position);
                    Engine.Frame();
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Words[1]));
                    Engine.Frame();
                    break;
                case "wait":
                    Wait(float.Parse(Words[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    // Write, not WriteLine, because Show's text already ends with a line break.
                    Console.Write(Show());
                    break;
                default:
                    Console.WriteLine("Unknown command: " + Words[0]);
                    break;
            }
        }
        catch (Exception E)
        {
            // The reflective Invoke in Click wraps a method's error in TargetInvocationException,
            // and the inner exception holds the message worth showing.
            Console.WriteLine("Error: " + (E is TargetInvocationException ? E.InnerException : E).Message);
        }
    }

    public static void Wait(float Seconds)
    {
        // With a 1/60 s frame, 0.5 gives 30 frames, 0.004 rounds to 0 frames, and a negative time
        // runs none.
        for (int i = (int)Math.Round(Seconds / Time.deltaTime); i > 0; i--)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// The active object of that name.
    /// </summary>
    public static GameObject Find(string Name)
    {
        // Inactive objects are never returned, so hidden panels cannot be targeted, and for
        // duplicate names the first one returned wins.
        foreach (Transform T in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (T.name == Name)
            {
                return T.gameObject;
            }
        }
        throw new ArgumentException("no active object " + Name);
    }

    /// <summary>
    /// A UI button press: the first component of the object with a public method of that name
    /// taking the argument (or none).
    /// </summary>
    static void Click(GameObject Target, string Method, string Argument)
    {
        foreach (Component C in Target.GetComponents<Component>())
        {
            foreach (MethodInfo M in C.GetType().GetMethods())
            {
                ParameterInfo[] P = M.GetParameters();
                // With an argument, any one-parameter method fits; without one, a parameterless
                // method fits, or one whose single parameter is optional. Overloads are matched by
                // count only, so a conversion that fails throws instead of trying the next
                // overload.
                bool Fits = Argument != null ? P.Length == 1 : P.Length == 0 || P.Length == 1 && P[0].IsOptional;
                if (M.Name != Method || !Fits)
                {
                    continue;
                }
                object[] Values = new object[P.Length];
                if (P.Length == 1)
                {
                    Type T = P[0].ParameterType;
                    // For a Buy(int) method, "click Shop Buy 3" passes 3, and enum parameters are
                    // parsed by member name.
                    Values[0] = Argument == null ? P[0].DefaultValue
                        : T.IsEnum ? Enum.Parse(T, Argument)
                        : Convert.ChangeType(Argument, T, CultureInfo.InvariantCulture);
                }
                M.Invoke(C, Values);
                return;
            }
        }
        throw new ArgumentException("no method " + Method + " on " + Target.name);
    }

    /// <summary>
    /// Pointer down and up on a UI element.
    /// </summary>
    static void Press(GameObject Target)
    {
        foreach (IPointerDownHandler Handler in Target.GetComponents<IPointerDownHandler>())
        {
            Handler.OnPointerDown(new PointerEventData());
        }
        foreach (IPointerUpHandler Handler in Target.GetComponents<IPointerUpHandler>())
        {
            Handler.OnPointerUp(new PointerEventData());
        }
    }

    /// <summary>
    /// The active panels (plain objects under the Canvas) and every text on screen.
    /// </summary>
    public static string Show()
    {
        StringBuilder Panels = new StringBuilder("Panels:");
        StringBuilder Texts = new StringBuilder();
        foreach (Transform T in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            // A panel is a non-root Canvas descendant that carries only its Transform. The parent
            // test drops the Canvas itself, while nested ones such as Tutorial1 still count.
            if (T.parent != null && T.IsChildOf(Scene.Canvas.transform) && T.gameObject.GetComponents<Component>().Length == 1)
            {
                Panels.Append(" " + T.name);
            }
            Text Label = T.GetComponent<Text>();
            TextMeshPro Tmp = T.GetComponent<TextMeshPro>();
            string Value = Label != null ? Label.text : Tmp != null ? Tmp.text : string.Empty;
            if (Value != string.Empty)
            {
                Texts.AppendLine(T.name + ": " + Value);
            }
        }
        return Panels + Environment.NewLine + Texts;
    }
}
