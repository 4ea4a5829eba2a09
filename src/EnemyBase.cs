using UnityEngine;

public class EnemyBase : FContainer
{
    private float screenHalfWidth;
    private float screenHalfHeight;

    public float myRadius { get; protected set; }      // Radius of this thing
    public float collisionDistSQ { get; protected set; }            // How close this object needs to be to detect a collision
    protected float rocketRadius;             // Is here so that the collisionDistSQ value is local, instead of doing lots of additional method calls to fetch owner values
    public bool isMoon { get; protected set; }                  // Whether this is a moon (have different movement rules to a dummy)

    protected float minEdgeDist;              // Minimum distance to edge of screen (to avoid being teleported)
    protected float lowerLimit;

    protected float upperLimit;
    protected float totalVelocity;            // Constant value passed to this from the game for use. Will make code a little more readable.
    protected Vector2 enemyVel;
    protected float intendedFrameRate = 60.0f;  // So that we can use the update method deltatime.

    // vvv Copies nabbed from GP at construction time
    private GamePlay sharedGP;

    public EnemyBase()
    {
        sharedGP = GamePlay.sharedGamePlay;
        screenHalfWidth = Futile.screen.width * 0.5f;
        screenHalfHeight = Futile.screen.height * 0.5f;

        // Every enemy registers with the rocket on construction, before any subclass setup.
        PlayerRocket rock = sharedGP.AccessRocket();
        rock.AddEnemyToEnemiesArray(this);          // Keeps track of the enemies

        rocketRadius = rock.rocketRadius;
        myRadius = 37.5f;
        minEdgeDist = myRadius * 0.945f;        // Basically, how far the enemies can get away from the edge of the screen.

        rocketRadius = rock.rocketRadius;
        // Squared so checks can skip a square root; the 0.875 factor shrinks the hit range. With
        // radius 37.5 and rocket radius 20 it is 57.5² × 0.875 ≈ 2893.
        collisionDistSQ = (rocketRadius + myRadius) * (rocketRadius + myRadius) * 0.875f;       // Collision distance is bigger than it should be, plus, the art is smaller than it looks.

        lowerLimit = sharedGP.playfieldYOffset + 2;
        upperLimit = sharedGP.playfieldHeight + lowerLimit;

        // Runs inside the base constructor, so overrides see base fields set but not their own
        // constructor's assignments.
        AdditionalInit();
    }

    protected virtual void AdditionalInit()
    {
    }

    public virtual void EnemyHit()
    {
    }

    public virtual void NearMissWithXDist(float missDist)		// Overridden in moon to get close near misse
    {
    }

    public void CalcVelXY()
    {
        float totalVelSQ = totalVelocity * totalVelocity;

        float ySpeedShareSq;

        if (isMoon) {   // Adding limits to moon that don't apply to dummy
            float minMoonSlowdown = 0.2f;
            // This is the squared fraction of speed put into y: 0.2..0.7 for moons, 0.1..0.9
            // otherwise, with x getting the rest so the total speed is unchanged.
            ySpeedShareSq = (RXRandom.Float() * (0.7f - minMoonSlowdown) + minMoonSlowdown);
        } else { // We're using the dummy
            ySpeedShareSq = (RXRandom.Float() * 8.0f + 1.0f) * 0.1f;
        }

        float vYSqr = ySpeedShareSq * totalVelSQ;
        enemyVel.y = Mathf.Sqrt(vYSqr) * intendedFrameRate;

        float vXSquared = (1 - ySpeedShareSq) * totalVelSQ;
        enemyVel.x = Mathf.Sqrt(vXSquared) * intendedFrameRate;

        if (isMoon) {
            if (RXRandom.Int(2) == 1) {
                enemyVel.y *= -1;
            }
            if (RXRandom.Int(2) == 1) {
                enemyVel.x *= -1;
            }
        } else {

            // Non-moons near the top or right edge, within three radii, are steered back inward;
            // elsewhere x direction is a coin flip.
            float buffer3 = myRadius * 3.0f;
            if (y > upperLimit - buffer3) {
                enemyVel.y = -enemyVel.y;
            }

            if (x > buffer3 - screenHalfWidth) {
                if ((x > screenHalfWidth - buffer3) || (RXRandom.Int(2) == 1)) {
                    enemyVel.x = -enemyVel.x;
                }
            }
        }
    }

    public void UpdateMovement()		// Is called in the UpdateGame method
    {
        // Moves by the smoothed frame time rather than raw deltaTime, with velocities stored per
        // second.
        float frameTime = sharedGP.smoothedDelta;


        float locX = x;
        float locY = y;

        locX += (enemyVel.x * frameTime);
        locY += (enemyVel.y * frameTime);


        if (locX < (minEdgeDist - screenHalfWidth)) {
            // Non-moons only bounce if still heading outward, so one that is already returning is
            // not flipped again.
            if (isMoon || enemyVel.x < 0) {		// Moon has custom bitchings
                enemyVel.x *= -1;
                locX = (minEdgeDist - screenHalfWidth);
            }
        } else if (locX > (screenHalfWidth - minEdgeDist)) {
            if (isMoon || enemyVel.x > 0) {		// Moon has custom bitchings
                enemyVel.x *= -1;
                locX = (screenHalfWidth - minEdgeDist);
            }
        }

        // The bottom edge always bounces, for moons and non-moons alike.
        if (locY < (minEdgeDist + lowerLimit)) {
            enemyVel.y *= -1;
            locY = (minEdgeDist + lowerLimit);
        } else if (locY > (upperLimit - minEdgeDist)) {
            if (isMoon || enemyVel.y > 0) {		// I really hope this doesn't break anything. Should be fine.
                enemyVel.y *= -1;
                locY = (upperLimit - minEdgeDist);
            }
        }

        x = locX;
        y = locY;
    }
}
