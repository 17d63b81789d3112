// Stand-in for the engine (UnityEngine, UnityEngine.Audio): audio clips, sources, the listener and mixers; they keep state and play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
		/// <summary>Length in seconds; a blank clip lasts 1 s.</summary>
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour {
		[NonSerialized] bool m_Playing;
		[NonSerialized] bool m_Paused;
		[NonSerialized] float m_Position;
		[NonSerialized] float m_ResumedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float spatialBlend { get; set; }
		public bool loop { get; set; }

		/// <summary>True from Play until the clip's length has passed in scaled time (always while looping); false when paused or stopped.</summary>
		public bool isPlaying {
			get {
				if (!m_Playing || m_Paused || ReferenceEquals(clip, null)) return false;
				if (loop) return true;
				return Elapsed() < clip.length;
			}
		}

		float Elapsed() {
			return m_Paused ? m_Position : m_Position + (Time.time - m_ResumedAt) * Math.Abs(pitch);
		}

		public void Play() {
			m_Playing = true;
			m_Paused = false;
			m_Position = 0f;
			m_ResumedAt = Time.time;
		}

		public void Stop() {
			m_Playing = false;
			m_Paused = false;
		}

		public void Pause() {
			if (!m_Playing || m_Paused) return;
			m_Position = Elapsed();
			m_Paused = true;
		}

		public void UnPause() {
			if (!m_Paused) return;
			m_Paused = false;
			m_ResumedAt = Time.time;
		}
	}

	public class AudioListener : Behaviour {
		public static float volume = 1f;
	}
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		readonly Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();

		/// <summary>The snapshot last transitioned to (the one with the highest weight).</summary>
		public AudioMixerSnapshot currentSnapshot { get; private set; }

		public AudioMixerSnapshot FindSnapshot(string name) {
			AudioMixerSnapshot s;
			if (!m_Snapshots.TryGetValue(name, out s)) {
				s = new AudioMixerSnapshot();
				s.name = name;
				m_Snapshots[name] = s;
			}
			return s;
		}

		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) {
			int best = -1;
			for (int i = 0; i < snapshots.Length && i < weights.Length; i++) {
				if (best < 0 || weights[i] > weights[best]) best = i;
			}
			if (best >= 0) currentSnapshot = snapshots[best];
		}
	}

	public class AudioMixerSnapshot : Object {
	}
}
