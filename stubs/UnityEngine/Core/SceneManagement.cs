// Stand-in for UnityEngine.SceneManagement (Unity engine, not available here): scenes built by the host's builder, single/additive loads, async operations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene
    {
        internal int handle;
        public int handleValue { get { return handle; } }
        public string name { get { SceneManager.Data d = SceneManager.Get(handle); return d != null ? d.name : null; } }
        public int buildIndex { get { SceneManager.Data d = SceneManager.Get(handle); return d != null ? d.buildIndex : -1; } }
        /// <summary>
        /// The path is always built from a fixed Assets/Scenes folder plus the build name in this
        /// stub, not from where the scene asset really lies as in Unity.
        /// </summary>
        public string path { get { return buildIndex >= 0 ? SceneUtility.GetScenePathByBuildIndex(buildIndex) : ""; } }
        public bool isLoaded { get { SceneManager.Data d = SceneManager.Get(handle); return d != null && d.loaded; } }
        public bool IsValid() { return SceneManager.Get(handle) != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject g in Engine.SceneObjects()) if (!g.destroyed && g.sceneHandle == handle && g.tr.parentTr == null) l.Add(g);
            return l.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < SceneManager.buildNames.Count ? "Assets/Scenes/" + SceneManager.buildNames[buildIndex] + ".unity" : "";
        }
        public static int GetBuildIndexByScenePath(string scenePath) { return SceneManager.IndexOf(Path.GetFileNameWithoutExtension(scenePath)); }
    }

    public static class SceneManager
    {
        internal sealed class Data { public int handle, buildIndex; public string name; public bool loaded; }
        internal static List<string> buildNames = new List<string>();
        internal static Action<int> builder;
        static readonly Dictionary<int, Data> scenes = new Dictionary<int, Data>();
        static readonly List<Data> loadOrder = new List<Data>();
        static int nextHandle;
        internal static int activeHandle;
        static int ddolHandle;
        static bool initMethodsRun;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() { ResetAll(); }
        internal static void ResetAll()
        {
            scenes.Clear(); loadOrder.Clear(); nextHandle = 0; pendingLoads.Clear(); asyncOps.Clear();
            ddolHandle = NewScene("DontDestroyOnLoad", -1).handle;
            activeHandle = NewScene("Untitled", -1).handle;
        }
        static Data NewScene(string name, int index)
        {
            Data d = new Data { handle = ++nextHandle, name = name, buildIndex = index, loaded = true };
            scenes[d.handle] = d;
            if (index != -1 || name != "DontDestroyOnLoad") loadOrder.Add(d);
            return d;
        }
        internal static int DontDestroyHandle { get { return ddolHandle; } }
        internal static Data Get(int handle) { Data d; return scenes.TryGetValue(handle, out d) ? d : null; }
        internal static Scene SceneFromHandle(int h) { return new Scene { handle = h }; }
        /// <summary>
        /// Only a build name, or a build name's file name without extension, matches here; a full
        /// scene path such as Unity's LoadScene accepts is not stripped first, so it finds no
        /// scene.
        /// </summary>
        internal static int IndexOf(string name)
        {
            for (int i = 0; i < buildNames.Count; i++)
                if (buildNames[i] == name || Path.GetFileNameWithoutExtension(buildNames[i]) == name) return i;
            return -1;
        }

        public static int sceneCountInBuildSettings { get { return buildNames.Count; } }
        public static int sceneCount { get { return loadOrder.Count; } }
        public static int loadedSceneCount { get { return loadOrder.Count; } }
        public static Scene GetActiveScene() { return new Scene { handle = activeHandle }; }
        public static bool SetActiveScene(Scene scene)
        {
            Data d = Get(scene.handle);
            if (d == null || !d.loaded || d.handle == ddolHandle) return false;
            Scene old = GetActiveScene();
            activeHandle = d.handle;
            Action<Scene, Scene> h = activeSceneChanged; if (h != null) h(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene { handle = loadOrder[index].handle }; }
        public static Scene GetSceneByName(string name) { foreach (Data d in loadOrder) if (d.name == name) return new Scene { handle = d.handle }; return new Scene(); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { foreach (Data d in loadOrder) if (d.buildIndex == buildIndex) return new Scene { handle = d.handle }; return new Scene(); }

        // ----- loading -----
        static readonly List<KeyValuePair<int, LoadSceneMode>> pendingLoads = new List<KeyValuePair<int, LoadSceneMode>>();
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int i = IndexOf(sceneName);
            if (i < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."); return; }
            LoadScene(i, mode);
        }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildNames.Count) { Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index " + sceneBuildIndex); return; }
            // As in Unity the load happens at the end of the frame (the next Engine.Step when called between frames).
            pendingLoads.Add(new KeyValuePair<int, LoadSceneMode>(sceneBuildIndex, mode));
        }
        internal static void RunPendingLoads()
        {
            while (pendingLoads.Count > 0)
            {
                KeyValuePair<int, LoadSceneMode> p = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadNow(p.Key, p.Value);
            }
        }

        sealed class SceneOp { public AsyncOperation op; public int index = -1; public LoadSceneMode mode; public int unloadHandle; }
        static readonly List<SceneOp> asyncOps = new List<SceneOp>();
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int i = IndexOf(sceneName);
            if (i < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."); return null; }
            return LoadSceneAsync(i, mode);
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildNames.Count) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings."); return null; }
            SceneOp s = new SceneOp { op = new AsyncOperation(), index = sceneBuildIndex, mode = mode };
            asyncOps.Add(s);
            return s.op;
        }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene, UnloadSceneOptions.None); }
        /// <summary>
        /// The options argument is ignored in this stub, so UnloadAllEmbeddedSceneObjects changes
        /// nothing.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options)
        {
            Data d = Get(scene.handle);
            if (d == null || !d.loaded || d.handle == ddolHandle) { Debug.LogWarning("Scene to unload is invalid"); return null; }
            if (loadOrder.Count <= 1) { Debug.LogWarning("Unloading the last loaded scene is not supported."); return null; }
            SceneOp s = new SceneOp { op = new AsyncOperation(), unloadHandle = d.handle };
            asyncOps.Add(s);
            return s.op;
        }
        // Called once a frame by Engine.Step: loads advance to 0.9, then activate in order when allowed.
        internal static void TickOperations()
        {
            bool blocked = false;
            foreach (SceneOp s in asyncOps.ToArray())
            {
                AsyncOperation op = s.op;
                op.framesAlive++;
                if (s.unloadHandle != 0)
                {
                    // An unload always completes on its first tick in this stub, however many
                    // objects the scene holds.
                    if (op.framesAlive >= 1) { asyncOps.Remove(s); UnloadNow(s.unloadHandle); op.Complete(); }
                    continue;
                }
                // Progress in this stub follows frame count alone, 0.5 after the first tick and
                // 0.9 from the second, not real loading work as in Unity.
                if (op.prog < 0.9f) op.prog = op.framesAlive >= 2 ? 0.9f : 0.5f;
                if (blocked) continue;
                if (op.prog >= 0.9f && op.allowSceneActivation)
                {
                    asyncOps.Remove(s);
                    pendingLoads.Add(new KeyValuePair<int, LoadSceneMode>(s.index, s.mode));
                    pendingOpCompletions.Add(op);
                }
                else blocked = true;
            }
        }
        static readonly List<AsyncOperation> pendingOpCompletions = new List<AsyncOperation>();

        internal static void LoadNow(int index, LoadSceneMode mode)
        {
            if (index < 0 || index >= buildNames.Count) { Debug.LogError("Cannot load scene with build index " + index); return; }
            Engine.EnsureContext();
            if (!initMethodsRun) RunInitMethods(RuntimeInitializeLoadType.BeforeSceneLoad);
            if (mode == LoadSceneMode.Single)
            {
                for (int pass = 0; pass < 3; pass++)
                    foreach (GameObject g in Engine.SceneObjects().ToArray())
                        if (!g.destroyed && g.tr.parentTr == null && g.sceneHandle != ddolHandle) Engine.DestroyNow(g);
                foreach (Data d in loadOrder.ToArray()) { d.loaded = false; scenes.Remove(d.handle); loadOrder.Remove(d); Action<Scene> u = sceneUnloaded; if (u != null) u(new Scene { handle = d.handle }); }
            }
            Data nd = NewScene(buildNames[index], index);
            if (mode == LoadSceneMode.Single) { activeHandle = nd.handle; Time.timeSinceLevelLoadValue = 0f; }
            int prevBuilding = Engine.buildingSceneHandle;
            Engine.buildingSceneHandle = nd.handle;
            try { Engine.BuildScene(() => { if (builder != null) builder(index); }); }
            finally { Engine.buildingSceneHandle = prevBuilding; }
            foreach (AsyncOperation op in pendingOpCompletions.ToArray()) { pendingOpCompletions.Remove(op); op.Complete(); }
            Action<Scene, LoadSceneMode> h = sceneLoaded;
            if (h != null) Engine.Guard(() => h(new Scene { handle = nd.handle }, mode), null);
            if (!initMethodsRun) { initMethodsRun = true; RunInitMethods(RuntimeInitializeLoadType.AfterSceneLoad); }
        }
        static void UnloadNow(int handle)
        {
            Data d = Get(handle);
            if (d == null) return;
            foreach (GameObject g in Engine.SceneObjects().ToArray())
                if (!g.destroyed && g.tr.parentTr == null && g.sceneHandle == handle) Engine.DestroyNow(g);
            d.loaded = false; scenes.Remove(handle); loadOrder.Remove(d);
            if (activeHandle == handle && loadOrder.Count > 0) activeHandle = loadOrder[0].handle;
            Action<Scene> u = sceneUnloaded; if (u != null) u(new Scene { handle = handle });
        }
        static void RunInitMethods(RuntimeInitializeLoadType when)
        {
            Assembly mine = typeof(SceneManager).Assembly;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != mine && Array.Find(asm.GetReferencedAssemblies(), n => n.Name == mine.GetName().Name) == null) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (Type t in types)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (a == null || m.GetParameters().Length != 0) continue;
                        // Every load type other than AfterSceneLoad runs in the one
                        // BeforeSceneLoad pass here, so earlier stages that Unity runs separately,
                        // such as SubsystemRegistration, get no ordering of their own.
                        bool before = a.loadType != RuntimeInitializeLoadType.AfterSceneLoad;
                        if (before == (when == RuntimeInitializeLoadType.BeforeSceneLoad)) Engine.Guard(() => m.Invoke(null, null), null);
                    }
            }
        }
    }
}
