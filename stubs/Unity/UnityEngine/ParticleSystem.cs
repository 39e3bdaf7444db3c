// Stand-in for Unity's UnityEngine.ParticleSystem: stored play/loop/emission state; no particles are ever simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool loop = true, emitting = true, playing = true;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public int particleCount => 0;

        /// <summary>
        /// Here a non-looping or stopped system is dead at once; Unity's stays alive while
        /// particles remain or its duration runs.
        /// </summary>
        public bool IsAlive() => playing && emitting && loop;
        public void Play() => playing = true;
        public void Stop() => playing = false;

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;
            public bool loop { get => system.loop; set => system.loop = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) => this.system = system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }
}
