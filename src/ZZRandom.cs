/// <summary>
/// Seeded generator with its own integer arithmetic, so one seed gives the same sequence on every
/// device (multiplayer traffic is rebuilt from a ghost's seed).
/// </summary>
public class ZZRandom {
	int seed;
	uint state;

	public ZZRandom(int seed) {
		this.seed = seed;
		state = (uint)seed;
	}

	public int GetSeed() {
		return seed;
	}

	uint Next() {
		unchecked {
			state += 0x9E3779B9u;
			uint z = state;
			z = (z ^ (z >> 16)) * 0x85EBCA6Bu;
			z = (z ^ (z >> 13)) * 0xC2B2AE35u;
			return z ^ (z >> 16);
		}
	}

	// [0, 1)
	public float Value() {
		return (Next() >> 8) * (1f / 16777216f);
	}

	// [min, max)
	public float Range(float min, float max) {
		float r = min + (max - min) * Value();
		return r < max ? r : min;
	}
}
