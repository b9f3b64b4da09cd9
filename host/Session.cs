/*
 * Turns a scene name into a running scene, then serves a text command loop over it. The
 * constructor finds the scene's builder by reflection, empties the shared scene lists, lets the
 * builder fill the scene and steps the engine once. Execute then parses one whitespace-separated
 * line at a time and writes its reply to the given writer. Active and PathOf serve the texts and
 * objects commands, and both report objects by hierarchy path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
    /// <summary>
    /// One scene being played: builds it from its builder in host/Scenes, runs its first frame and
    /// carries out the typed commands. The program and the tests drive scenes through this class.
    /// </summary>
    public class Session
    {
        public const string Commands = "click PATH, hold PATH SECONDS, wait SECONDS, state, texts, objects [PATH], quit";

        public string SceneName { get; private set; }

        /// <summary>The game server's address (--server URL), or null for demo mode.</summary>
        public string Server { get; private set; }

        /// <summary>
        /// Builds the named scene (a static class in namespace Host.Scenes with `Build(Session)`),
        /// then runs Awake/Start and a first frame.
        /// </summary>
        public Session(string scene, string server = null)
        {
            Type builder = FindScene(scene);
            if (builder == null)
            {
                throw new ArgumentException("unknown scene: " + scene + "; scenes: " + string.Join(", ", SceneNames()));
            }
            SceneName = builder.Name;
            Server = server;
            Engine.Reset();
            // The two static lists are emptied before Build, so entries that an earlier session's
            // builder added don't carry over into this scene.
            Scenes.SceneParts.Clips.Clear();
            Scenes.SceneParts.Roots.Clear();
            UnityEngine.Application.productName = builder.Name;
            // Build is invoked as a static method with this session as its only argument; an
            // exception thrown inside it reaches the caller wrapped in a
            // TargetInvocationException.
            builder.GetMethod("Build").Invoke(null, new object[] { this });
            Engine.Step();
        }

        public static Type FindScene(string name)
        {
            // Matching ignores case, so any casing of a builder's name finds it; if two builders
            // differ only in case, the first that GetTypes returns wins.
            return SceneTypes().FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public static IEnumerable<string> SceneNames()
        {
            return SceneTypes().Select(t => t.Name).OrderBy(n => n);
        }

        static IEnumerable<Type> SceneTypes()
        {
            // A C# static class compiles as abstract and sealed, so these checks pick out the
            // static classes in Host.Scenes that have a public Build method.
            return typeof(Session).Assembly.GetTypes()
                .Where(t => t.Namespace == "Host.Scenes" && t.IsAbstract && t.IsSealed && t.GetMethod("Build") != null);
        }

        /// <summary>Carries out one command line; false when the session should end.</summary>
        public bool Execute(string line, TextWriter output)
        {
            // A null separator splits on any whitespace, and dropping empty entries absorbs extra
            // spaces, so "  wait   2 " gives ["wait", "2"].
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    if (words.Length == 2)
                    {
                        // A non-numeric argument makes float.Parse throw a FormatException out of
                        // Execute instead of printing a reply.
                        Engine.Run(Seconds(words[1]));
                        output.WriteLine("time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
                        return true;
                    }
                    break;
                case "click":
                case "hold":
                    // With no path, target stays null and fails both arity checks below, so it
                    // ends in the unknown-command reply, not "no object".
                    GameObject target = words.Length >= 2 ? Engine.Find(words[1]) : null;
                    if (words.Length >= 2 && target == null)
                    {
                        output.WriteLine("no object: " + words[1]);
                        return true;
                    }
                    if (words[0] == "click" && words.Length == 2)
                    {
                        Engine.Click(target);
                        output.WriteLine("clicked " + PathOf(target));
                        return true;
                    }
                    if (words[0] == "hold" && words.Length == 3)
                    {
                        Engine.Press(target);
                        Engine.Run(Seconds(words[2]));
                        Engine.Release(target);
                        output.WriteLine("held " + PathOf(target) + " for " + words[2] + " s");
                        return true;
                    }
                    break;
                case "state":
                    output.WriteLine(State.Describe(this));
                    return true;
                case "texts":
                    foreach (GameObject go in Active(Engine.Roots))
                    {
                        foreach (Component c in go.GetComponents<Component>())
                        {
                            // Only the three text component types give text; anything else gives
                            // null and is skipped, and an object with several text components
                            // prints several lines.
                            string text = c is TextMesh ? ((TextMesh)c).text
                                : c is TMPro.TextMeshPro ? ((TMPro.TextMeshPro)c).text
                                : c is UnityEngine.UI.Text ? ((UnityEngine.UI.Text)c).text : null;
                            if (text != null)
                            {
                                output.WriteLine(PathOf(go) + ": \"" + text.Replace("\n", "\\n") + "\"");
                            }
                        }
                    }
                    return true;
                case "objects":
                    GameObject from = words.Length == 2 ? Engine.Find(words[1]) : null;
                    if (words.Length == 2 && from == null)
                    {
                        output.WriteLine("no object: " + words[1]);
                        return true;
                    }
                    IEnumerable<GameObject> tops = from != null ? new[] { from } : Engine.Roots;
                    // Indent depth is an object's slash count minus the start's: from Canvas/Panel
                    // (1 slash), its child Canvas/Panel/Button (2) gets 2 * (2 - 1) = 2 spaces.
                    int fromDepth = from != null ? PathOf(from).Count(ch => ch == '/') : 0;
                    foreach (GameObject go in Active(tops))
                    {
                        int depth = PathOf(go).Count(ch => ch == '/') - fromDepth;
                        // Only the exact Transform type is left out, so a RectTransform is still
                        // listed.
                        IEnumerable<string> names = go.GetComponents<Component>().Where(c => c != null && c.GetType() != typeof(Transform)).Select(c => c.GetType().Name);
                        output.WriteLine(new string(' ', 2 * depth) + go.name + " [" + string.Join(", ", names) + "]");
                    }
                    return true;
            }
            // Reached for an unrecognised first word and for a known command whose word count fits
            // none of its forms.
            output.WriteLine("unknown command: " + line.Trim() + "; commands: " + Commands);
            return true;
        }

        static float Seconds(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>The active objects under the given tops (them included), depth first.</summary>
        public static IEnumerable<GameObject> Active(IEnumerable<GameObject> tops)
        {
            // ToList takes a snapshot of the tops when enumeration begins; a null or inactive
            // object is skipped along with its whole subtree.
            foreach (GameObject go in tops.ToList())
            {
                if (go == null || !go.activeInHierarchy)
                {
                    continue;
                }
                yield return go;
                // Children are gathered first and then walked recursively right after their
                // parent, giving pre-order: each child's whole subtree comes before the next
                // sibling.
                List<GameObject> children = new List<GameObject>();
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    children.Add(go.transform.GetChild(i).gameObject);
                }
                foreach (GameObject child in Active(children))
                {
                    yield return child;
                }
            }
        }

        /// <summary>The hierarchy path of an object, e.g. "Canvas/SpinButton".</summary>
        public static string PathOf(GameObject go)
        {
            string path = go.name;
            // Each ancestor's name is prefixed up to the root, so Button under Panel under Canvas
            // becomes "Canvas/Panel/Button".
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.gameObject.name + "/" + path;
            }
            return path;
        }
    }
}
