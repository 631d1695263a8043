// Stand-in for the Unity engine: its player loop (Engine.RunFrame, which the host calls once a frame),
// Time, Application, Debug, Resources, JsonUtility and the attributes that the scripts use.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrame;

        // One frame: Start for the scripts that have not started, the trigger messages, then Update.
        public static void RunFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            Time.deltaTime = (float)(now - lastFrame);
            lastFrame = now;

            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            Physics.SendTriggers();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send("Update");
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        // The last frame's length, in seconds.
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        private static string persistentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

        // As in the Unity editor: the Assets folder under the folder the program starts in.
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set => persistentPath = value;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Resources
    {
        // The project's art is not here: each prefab is a blank placeholder, kept out of the scene as an asset is.
        public static T Load<T>(string path) where T : Object
        {
            GameObject placeholder = new GameObject(path);
            GameObject.scene.Remove(placeholder);
            return placeholder as T;
        }
    }

    // Hands on to Newtonsoft.Json, with JsonUtility's rule: public fields only.
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new PublicFieldsResolver() };

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }

        private class PublicFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(objectType.GetFields(BindingFlags.Instance | BindingFlags.Public));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
