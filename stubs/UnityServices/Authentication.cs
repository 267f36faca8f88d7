// Stand-in for Unity Authentication (Unity.Services.Authentication, package not available here): anonymous sign-in on this machine, the player id kept under persistentDataPath.
using System;
using System.IO;
using System.Threading.Tasks;
using Unity.Services.Core;
using UnityEngine;

namespace Unity.Services.Authentication
{
    public interface IAuthenticationService
    {
        bool IsSignedIn { get; }
        string PlayerId { get; }
        Task SignInAnonymouslyAsync(SignInOptions options = null);
        void SignOut(bool clearCredentials = false);
    }

    public class SignInOptions { public bool CreateAccount = true; }

    public static class AuthenticationService
    {
        static readonly LocalAuthentication instance = new LocalAuthentication();
        public static IAuthenticationService Instance => instance;
    }

    internal class LocalAuthentication : IAuthenticationService
    {
        public bool IsSignedIn { get; private set; }
        public string PlayerId { get; private set; }

        static string IdFile => Path.Combine(Application.persistentDataPath, "ugs_player_id.txt");

        /// <summary>
        /// Finishes before returning and makes no network call; options is ignored, and the id is
        /// made and kept on this machine rather than assigned by the service.
        /// </summary>
        public Task SignInAnonymouslyAsync(SignInOptions options = null)
        {
            if (UnityServices.State != ServicesInitializationState.Initialized)
                throw new InvalidOperationException("Unity Services must be initialized before signing in (call UnityServices.InitializeAsync).");
            string id = null;
            try { if (File.Exists(IdFile)) id = File.ReadAllText(IdFile).Trim(); } catch (IOException) { }
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N").Substring(0, 28);
                Directory.CreateDirectory(Path.GetDirectoryName(IdFile));
                File.WriteAllText(IdFile, id);
            }
            PlayerId = id;
            IsSignedIn = true;
            Debug.Log("[UGS] Signed in anonymously, PlayerID: " + PlayerId);
            return Task.CompletedTask;
        }

        public void SignOut(bool clearCredentials = false)
        {
            IsSignedIn = false;
            if (clearCredentials && File.Exists(IdFile)) File.Delete(IdFile);
            PlayerId = clearCredentials ? null : PlayerId;
        }
    }
}
