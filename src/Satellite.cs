/*
 * Moves an AnimObject along an orbit-like path around a centre point, stepping per-axis velocities
 * once per frame. Each axis decelerates toward its extreme and accelerates back through zero. The
 * local path is squashed on y by the incline, rotated by zAngle and offset to the centre. Scale
 * and tint follow the local y position, giving a sense of depth, and each y-axis crossing moves
 * the container to the front or back of its siblings. Setting orbitPaused freezes it in place.
 */
using UnityEngine;

public class Satellite : FContainer {
	
	//bool
	public bool orbitPaused {get; set;}
	
	//AnimObject thing
	private AnimObject puppetSprite;
	
	private float cosTheta;
	private float sinTheta;
	private float maxSpeed;
	private float dist;
	private Vector2 originPoint;
	private Color baseColor;
	private Color currentColor;
	private float incline;
	private float accel;
	
	private int orbitFlipped;
	private int direction;
	
	
	public Satellite (string spriteName, Vector2 orbitCenter, float orbitDist, float orbSpeed, float zAngle, float orbIncline, float orbStartAngle, bool clockwise, bool orbFlipped, Color tintColor) {
		orbitPaused = false;
		
		float ang = zAngle * Mathf.Deg2Rad;
		
		cosTheta = Mathf.Cos(ang);
		sinTheta = Mathf.Sin(ang);
		maxSpeed = orbSpeed;
		dist = orbitDist;
		incline = orbIncline;
		// Incline is clamped to 0 to 1 and multiplies local y. At 0 the path is a line, and at 1
		// it is unsquashed.
		if (incline > 1.0f) {
			incline = 1.0f;
		}
		if (incline < 0.0f) {
			incline = 0.0f;
		}
		originPoint = orbitCenter;
		puppetSprite = new AnimObject(spriteName);
		AddChild(puppetSprite);
		baseColor = tintColor;
		currentColor = baseColor;
		puppetSprite.SetColor(baseColor);
		
		// Frames needed to cover dist at half of maxSpeed, the average speed while slowing to
		// zero. For example, dist 100 and speed 4 give 50 frames and an accel of 0.08.
		float travelDur = dist / (maxSpeed * 0.5f);
		//setup for deceleration upon direction change
		accel = maxSpeed / travelDur;
		
		float startAng = orbStartAngle;
		// Keeps the angle below 360, so the quadrant index computed below stays between 0 and 3.
		if (startAng >= 359.9f) {
			startAng = 359.9f;
		}
		if (startAng < 0.0f) {
			startAng = 0.0f;
		}
		//orbit flipped?
		if (orbFlipped) {
			orbitFlipped = 1;
			startAng -= 180;
			if (startAng < 0) {
				startAng += 360;
			}
		}
		else {
			orbitFlipped = -1;
		}
		//clockwise or counterclockwise
		if (clockwise) {
			direction = 1;
		}
		else {
			direction = -1;
		}
		//so 0-360 --> 0 - 90
		startAng /= 90;
		int baseAng = (int)startAng;
		startAng -= baseAng;
		switch (baseAng) {
		case 0:
			xpos = startAng * dist;
			xvel = (1.0f - startAng) * maxSpeed * direction * orbitFlipped;
			ypos = (1.0f - startAng) * -dist;
			yvel = (startAng) * maxSpeed * direction * orbitFlipped;
			// xDec and yDec choose whether each frame subtracts or adds accel to that axis's
			// velocity.
			xDec = true;
			yDec = false;
			break;
		case 1:
			xpos = (1.0f - startAng) * dist;
			xvel = (startAng) * (-maxSpeed) * direction * orbitFlipped;
			ypos = startAng * dist;
			yvel = (1.0f - startAng) * maxSpeed * direction * orbitFlipped;
			xDec = true;
			yDec = true;
			break;
		case 2:
			xpos = startAng * (-dist);
			xvel = (1.0f - startAng) * (-maxSpeed) * direction * orbitFlipped;
			ypos = (1.0f - startAng) * dist;
			yvel = (startAng) * (-maxSpeed) * direction * orbitFlipped;
			xDec = false;
			yDec = true;
			break;
		case 3:
			xpos = (1.0f - startAng) * (-dist);
			xvel = startAng * maxSpeed * direction * orbitFlipped;
			ypos = startAng * (-dist);
			yvel = (1.0f - startAng) * (-maxSpeed) * direction * orbitFlipped;
			xDec = false;
			yDec = false;
			break;
		default:
			break;
		}
		
		
		
		ListenForUpdate(UpdateOrbit);
	}
	
	public AnimObject AccessPuppetSprite() {
		return puppetSprite;
	}
	
	
	
	// update stuff
	float xpos;
	/// <summary>
	/// Velocities are in units per frame, because UpdateOrbit adds them without Time.deltaTime. The
	/// constructor and UpdateOrbit share these values.
	/// </summary>
	float xvel;
	float ypos;
	float yvel;
	bool xDec;
	bool yDec;
	
	float rotatedXpos;
	float rotatedYpos;
	
	
	
	void UpdateOrbit() {
		if (orbitPaused) {return;}
		
		xpos += xvel;
		ypos += yvel;
		
		// Rotates the inclined local point by zAngle, using the cosine and sine computed in the
		// constructor.
		rotatedXpos = xpos * cosTheta - (ypos*incline) * sinTheta;
		rotatedYpos = xpos * sinTheta + (ypos*incline) * cosTheta;
		x = rotatedXpos + originPoint.x;
		y = rotatedYpos + originPoint.y;
		
		//scales between 0.8~1.2 x originalScale
		scale = ((ypos / dist) * orbitFlipped * (1.0f - incline) * 0.2f) + 1.0f;
		
		// colorMult runs from 0.6 to 1.0. Blue darkens half as much, so at scale 0.8 red and green
		// take ×0.6 and blue takes ×0.8.
		float colorMult = (scale - 0.2f);
		float blueMult = 1.0f - ((1.0f - colorMult) * 0.5f);
		currentColor.r = baseColor.r * colorMult;
		currentColor.g = baseColor.g * colorMult;
		currentColor.b = baseColor.b * blueMult;
		puppetSprite.SetColor(currentColor); //darken ~ lighten
		
		float maxAcc = accel * 0.5f;
		// Crossing x = 0 snaps to 0, gives x a speed of maxSpeed minus half accel the other way,
		// and zeroes yvel. It then returns without stepping y this frame.
		if (xDec) {
			if (xpos <= 0) {
				xpos = 0;
				xvel = -maxSpeed + maxAcc;
				yvel = 0;
				xDec = false;
				return;
			}
			else {
				xvel -= accel;
			}
		}
		else {
			if (xpos >= 0) {
				xpos = 0;
				xvel = maxSpeed - maxAcc;
				yvel = 0;
				xDec = true;
				return;
			}
			else {
				xvel += accel;
			}
		}
		// On a y crossing, the orbitFlipped value decides whether the container moves behind or in
		// front of its siblings, so a flipped orbit reverses which side is hidden.
		if (yDec) {
			yvel -= accel;
			if (ypos <= 0) {
				ypos = 0;
				yvel = -maxSpeed + maxAcc;
				xvel = 0;
				yDec = false;
				if (orbitFlipped == 1) {
					MoveToBack();
				}
				else {
					MoveToFront();
				}
				return;
			}
		}
		else {
			yvel += accel;
			if (ypos >= 0) {
				ypos = 0;
				yvel = maxSpeed - maxAcc;
				xvel = 0;
				yDec = true;
				if (orbitFlipped == 1) {
					MoveToFront();
				}
				else {
					MoveToBack();
				}
			}
		}
	}
	
}
