/*
 * Shows a fill as its transform's x scale. SetProgress(p) clamps and jumps at once; the
 * three-value form stores a start, target and rate that Update eases toward.
 */
using UnityEngine;

public class Progressbar : MonoBehaviour {
	private	float	p0;
	private float	p1;
	private float	speed;
	
	public void	SetProgress(float p) {
		p = Mathf.Clamp01(p);
		p0 = p1 = p;
		Vector3 scale = transform.localScale;
		scale.x = p;
		transform.localScale = scale;
	}
	
	public void	SetProgress(float p0, float p1, float speed) {
		this.p0 = p0;
		this.p1 = p1;
		this.speed = speed;
	}
	
	void Update () {
		if (!Mathf.Approximately(p0, p1)) {
			p0 += (p1-p0) * Time.deltaTime * speed;
			Vector3 scale = transform.localScale;
			scale.x = p0;
			transform.localScale = scale;
		}
	}
}
