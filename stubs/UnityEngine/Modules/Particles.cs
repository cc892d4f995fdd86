// Stand-in for UnityEngine's ParticleSystem (plain: no particles are simulated or drawn). It keeps its settings
// and its play state: Play makes it playing, Stop ends that, and a system whose main module is not looping stops
// by itself once its duration has passed in scaled time. Modules are structs that write through to the system.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting,
    }

    public class ParticleSystem : Component
    {
        private bool _playing;
        private float _playStart;
        private bool _loop = true;
        private float _duration = 5f;
        private MinMaxCurve _rate = new MinMaxCurve(10f);

        public bool isPlaying
        {
            get { return _playing && (_loop || Time.time < _playStart + _duration); }
        }

        // The old direct setting of the start size; kept as a value.
        public float startSize { get; set; } = 1f;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.isPlaying)
                {
                    system._playing = true;
                    system._playStart = Time.time;
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system._playing = false;
            }
        }

        // There are no live particles to remove.
        public void Clear()
        {
        }

        public void Clear(bool withChildren)
        {
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration
            {
                get { return _system._duration; }
                set { _system._duration = value; }
            }

            public bool loop
            {
                get { return _system._loop; }
                set { _system._loop = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxCurve rate
            {
                get { return _system._rate; }
                set { _system._rate = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }
        }
    }
}
