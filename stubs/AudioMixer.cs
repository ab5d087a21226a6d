// Stand-in for Unity's audio mixer, so that the game's scripts run outside the engine: it holds the
// values of its exposed parameters and plays nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters;

        /// <summary>A mixer whose named parameters are exposed, each at 0 dB.</summary>
        public AudioMixer(params string[] exposedParameters) => parameters = exposedParameters.ToDictionary(n => n, n => 0f);

        /// <summary>Sets an exposed parameter; false for a name that is not exposed.</summary>
        public bool SetFloat(string name, float value)
        {
            if (!parameters.ContainsKey(name)) return false;
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
