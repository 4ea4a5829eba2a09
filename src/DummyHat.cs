/*
 * Moves a hat sprite along a falling path. StartDummyHat turns per-frame tuning values into
 * per-second rates and registers UpdateHat. Each frame, UpdateHat moves, spins and squashes the
 * sprite, pulls it down by gravity and writes its position to GamePlay.sharedGamePlay.dummyHatPos.
 * Once the hat falls below three quarters of a screen height under the centre, StopDummyHat
 * unregisters, hides and detaches it.
 */
using UnityEngine;

public class DummyHat : FSprite
{
    private float xVel;
    private float yVel;
    private float lowerLimit;
    private float rotAmount;
    private float gravity;
    private float yScaleChangePerSecond;
    private bool yScaleLoop;
    private float gravVelLimit;
    private float targetFramerate;

    public DummyHat(string spriteName) : base(spriteName)
    {

    }

    public void StartDummyHat(float velX, float velY, float rotDelta, float grav, float yScaleDelta, bool loopYScale, float gravLimit, Color spriteColor)
    {
        targetFramerate = 60f;

        xVel = velX * targetFramerate;
        yVel = velY * targetFramerate;
        rotAmount = rotDelta * targetFramerate;
        lowerLimit = Futile.screen.height * -0.75f;
        // Any grav of -1 or less selects the default of 0.98 per frame.
        if (grav > -1) {
            gravity = grav * targetFramerate;
        } else {
            gravity = 0.98f * targetFramerate;
        }
        yScaleChangePerSecond = yScaleDelta * targetFramerate;
        yScaleLoop = loopYScale;
        gravVelLimit = gravLimit * targetFramerate;

        isVisible = true;
        color = spriteColor;

        ListenForUpdate(UpdateHat);
    }

    private void UpdateHat()
    {
        float deltaTime = Time.deltaTime;
        x += xVel * deltaTime;
        y += yVel * deltaTime;

        // Gravity applies only while yVel is above gravVelLimit. Since gravity already carries one
        // factor of 60, this second factor means a grav of 0.98 removes 3528 units per second from
        // yVel every second.
        if (yVel > gravVelLimit) {
            yVel -= gravity * deltaTime * targetFramerate;
        }

        if (xVel > -0.0f) {
            rotation += rotAmount * deltaTime;
        } else {
            rotation -= rotAmount * deltaTime;
        }
        if (rotation > 360) {
            rotation -= 360;
        }

        if (yScaleChangePerSecond != 0) {
            scaleY += yScaleChangePerSecond * deltaTime;

            // When looping, scaleY bounces between -1 and 1: it is clamped at the bound and the
            // rate is reversed.
            if (yScaleLoop) {
                if (scaleY < -1f) {
                    scaleY = -1f;
                    yScaleChangePerSecond *= -1;
                } else if (scaleY > 1f) {
                    scaleY = 1f;
                    yScaleChangePerSecond *= -1;
                }
            }
        }

        GamePlay.sharedGamePlay.dummyHatPos = GetPosition();

        if (y < lowerLimit) {
            StopDummyHat();
        }
    }

    public void StopDummyHat()
    {
        RemoveListenForUpdate();
        isVisible = false;
        RemoveFromContainer();
    }
}
