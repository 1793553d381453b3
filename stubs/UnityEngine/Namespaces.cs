// Stand-in for Unity modules the scripts import but call nothing from (UnityEngine.Audio, UnityEngine.Networking).
namespace UnityEngine.Audio { internal static class AudioModule { } }
namespace UnityEngine.Networking { internal static class NetworkingModule { } }
