// Stand-in for the engine (UnityEngine): filled by the engine stand-in work.
namespace UnityEngine {
}
