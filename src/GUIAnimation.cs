/*
 * Static coroutines that move, scale, shake and pulse a GameObject over time, such as UI panels
 * sliding in and out. Each directional show and hide routine chains two PlayAnim legs through
 * GameLogic.Instance.StartCoroutine, and the second leg starts only when the first has finished. A
 * show comes in from far off-screen, overshoots its resting spot by 50 units and settles back; a
 * hide backs off 50 units and then flies away. Every routine measures time with
 * Time.realtimeSinceStartup, so its speed ignores Time.timeScale, and a speed of s lasts about 1/s
 * seconds.
 */
using System.Collections;
using UnityEngine;

public class GUIAnimation
{
	#region UI ANIM
    /// <summary>
    /// Deactivates the object so it stays hidden until a PlayShowAnim_* call activates it again.
    /// </summary>
    public static void PrepareAnimation(GameObject go)
    {
        go.SetActive(false);
    }

    /// <summary>
    /// The position read here becomes the resting spot, so the object should be at its final layout
    /// position when this starts. It enters from 700 units above, overshoots to 50 below in about
    /// 0.25 s, then rises back in about 0.17 s.
    /// </summary>
    public static IEnumerator PlayShowAnim_TOP(GameObject go)
    {
        go.SetActive(true);

        Vector3 startPosTemp = go.transform.position;
        Vector3 endPosTemp = go.transform.position;
        
        startPosTemp.y += 700.0f;
        endPosTemp.y -= 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 4f));

        startPosTemp.y = endPosTemp.y;
        endPosTemp.y += 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 6f));
    }

    /// <summary>
    /// Mirrors the top version: the object enters from 700 units below, overshoots 50 above, then
    /// drops back to the starting position.
    /// </summary>
    public static IEnumerator PlayShowAnim_BOTTOM(GameObject go)
    {
        go.SetActive(true);

        Vector3 startPosTemp = go.transform.position;
        Vector3 endPosTemp = go.transform.position;
        
        startPosTemp.y -= 700.0f;
        endPosTemp.y += 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 4f));

        startPosTemp.y = endPosTemp.y;
        endPosTemp.y -= 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 6f));
    }

    /// <summary>
    /// Horizontal entries start 1300 units away rather than 700. This one comes from the left and
    /// overshoots 50 to the right before settling.
    /// </summary>
    public static IEnumerator PlayShowAnim_LEFT(GameObject go)
    {
        go.SetActive(true);

        Vector3 startPosTemp = go.transform.position;
        Vector3 endPosTemp = go.transform.position;

        startPosTemp.x -= 1300.0f;
        endPosTemp.x += 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 4f));

        startPosTemp.x = endPosTemp.x;
        endPosTemp.x -= 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 6f));
    }

    public static IEnumerator PlayShowAnim_RIGHT(GameObject go)
    {
        // A null object ends the coroutine before any transform access. Unity's equality also
        // treats a destroyed object as null here.
        if (go == null)
        {
            yield break;
        }

        go.SetActive(true);

        Vector3 startPosTemp = go.transform.position;
        Vector3 endPosTemp = go.transform.position;
        
        // Starts 1300 units to the right and overshoots 50 to the left, mirroring the left entry.
        startPosTemp.x += 1300.0f;
        endPosTemp.x -= 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 4f));

        startPosTemp.x = endPosTemp.x;
        endPosTemp.x += 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 6f));
    }

    /// <summary>
    /// Dips 50 units down in about 0.2 s, then rises 1000 units in about 0.33 s. The object is
    /// moved away but SetActive is not called.
    /// </summary>
    public static IEnumerator PlayHideAnim_TOP(GameObject go)
    {
        Vector3 startPosTemp = go.transform.position;
        Vector3 endPosTemp = go.transform.position;
        
        endPosTemp.y -= 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 5f));

        startPosTemp.y = endPosTemp.y;
        endPosTemp.y += 1000.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 3f));
    }

    /// <summary>
    /// Mirrors the top hide: rises 50 units, then drops 1000.
    /// </summary>
    public static IEnumerator PlayHideAnim_BOTTOM(GameObject go)
    {
        Vector3 startPosTemp = go.transform.position;
        Vector3 endPosTemp = go.transform.position;
        
        endPosTemp.y += 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 5f));

        startPosTemp.y = endPosTemp.y;
        endPosTemp.y -= 1000.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 3f));
    }

    /// <summary>
    /// Steps 50 units right, then leaves 1300 units to the left.
    /// </summary>
    public static IEnumerator PlayHideAnim_LEFT(GameObject go)
    {
        Vector3 startPosTemp = go.transform.position;
        Vector3 endPosTemp = go.transform.position;
        
        endPosTemp.x += 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 5f));

        startPosTemp.x = endPosTemp.x;
        endPosTemp.x -= 1300.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 3f));
    }

    /// <summary>
    /// Steps 50 units left, then leaves 1300 units to the right.
    /// </summary>
    public static IEnumerator PlayHideAnim_RIGHT(GameObject go)
    {
        Vector3 startPosTemp = go.transform.position;
        Vector3 endPosTemp = go.transform.position;
        
        endPosTemp.x -= 50.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 5f));

        startPosTemp.x = endPosTemp.x;
        endPosTemp.x += 1300.0f;
        yield return GameLogic.Instance.StartCoroutine(PlayAnim(go, startPosTemp, endPosTemp, 3f));
    }

    /// <summary>
    /// Moves the object from startPos to endPos. t grows by real elapsed time times speed, so speed
    /// 4 finishes in about 0.25 s at any frame rate.
    /// </summary>
    public static IEnumerator PlayAnim(GameObject go, Vector3 startPos, Vector3 endPos, float speed)
    {
        float deltaTime = 0;
        float lastTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1) 
        {
            // On the first pass both time readings come from the same frame, so deltaTime is about
            // zero and the object is placed at startPos at once. This is what snaps a show
            // animation off-screen before it moves.
            deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            t += deltaTime * speed;
			
			// The square root eases out: at t = 0.25 the object is already halfway, and the last
			// stretch slows down. Clamp01 makes the final frame land exactly on endPos when t
			// passes 1.
			go.transform.position = Vector3.Lerp(startPos, endPos, Mathf.Clamp01(Mathf.Sqrt(t)));

            yield return 0;
        }
    }
	
	/// <summary>
	/// Uses the same timing and square-root easing as PlayAnim, applied to localScale instead of
	/// position.
	/// </summary>
	public static IEnumerator PlayScale(GameObject go, Vector3 startScale, Vector3 endScale, float speed)
	{
		float deltaTime = 0;
		float lastTime = Time.realtimeSinceStartup;
		float t = 0;
		while(t < 1)
		{
			deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			t += deltaTime * speed;
			
			go.transform.localScale = Vector3.Lerp(startScale, endScale, Mathf.Clamp01(Mathf.Sqrt(t)));
			
			yield return 0;
		}	
	}
	
	/// <summary>
	/// Starts from the current position. The curve comes from Util.Berp2, fed a plain linear t
	/// clamped to 0..1.
	/// </summary>
	public static IEnumerator PlayPositionBounce(GameObject go, Vector3 endPos, float speed)
	{
		Vector3 startPos = go.transform.position;
		
		float deltaTime = 0;
        float lastTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1) 
        {
            deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            t += deltaTime * speed;
			
			go.transform.position = Util.Berp2 (startPos, endPos, Mathf.Clamp01(t));

            yield return 0;
        }
	}

    /// <summary>
    /// Jitters the object for about 1/speed seconds, then puts it back at the position read at the
    /// start.
    /// </summary>
    public static IEnumerator PlayShake(GameObject go, float speed, float intensity = 10f)
    {
        float deltaTime = 0;
        float lastTime = Time.realtimeSinceStartup;
        float t = 0;

        Vector3 pos = go.transform.position;

        while (t < 1)
        {
            deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            t += deltaTime * speed;

            // Each frame takes a fresh random offset of up to intensity units from the original
            // spot, so offsets never add up.
            Vector2 rnd = Random.insideUnitCircle * intensity;
            go.transform.position = pos + new Vector3(rnd.x, rnd.y);

            yield return 0;
        }

        // Without this reset the object would stay at its last random offset.
        go.transform.position = pos;
    }

    /// <summary>
    /// Grows the scale to 105% and back again. Each leg takes about 1/speed seconds with linear
    /// interpolation.
    /// </summary>
    public static IEnumerator PlayPulse(GameObject go, float speed)
    {
        float deltaTime = 0;
        float lastTime = Time.realtimeSinceStartup;
        float t = 0;

        Vector3 scale1 = go.transform.localScale;
        Vector3 scale2 = go.transform.localScale * 1.05f;

		// Checking go every frame lets the pulse end quietly if the object is destroyed
		// mid-animation.
		while (t < 1 && go != null)
        {
            deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            t += deltaTime * speed;

            go.transform.localScale = Vector3.Lerp(scale1, scale2, t);

            yield return 0;
        }

        if(go != null)
        {
            go.transform.localScale = scale2;
        }


        // The timer is reset so the shrink leg gets its own full 1/speed seconds.
        deltaTime = 0;
        lastTime = Time.realtimeSinceStartup;
        t = 0;

		while (t < 1 && go != null)
        {
            deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            t += deltaTime * speed;

            go.transform.localScale = Vector3.Lerp(scale2, scale1, t);

            yield return 0;
        }

        if(go != null)
        {
            go.transform.localScale = scale1;
        }
    }
   
	#endregion
}
