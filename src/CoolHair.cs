using UnityEngine;

public class CoolHair : FContainer
{
    /// <summary>
    /// Default rotation per strand; index i matches sprite "coolHair" + (i + 1) and entries of xPos
    /// and yPos.
    /// </summary>
    private short[] hairRots = { 111, 0, -37, -49, -51, -87, -176, 114, 13, 114, -17, -67, -175, -132, -129 };		// Rotation values
    private short attempts = 0;															// How many times we've tried to find a valid random hair to mess with
    private short totalHairs = 15;														// The total number of Hairs we currently have

    /// <summary>
    /// Anchor positions as fractions of the head texture, converted to coordinates centred on the
    /// head.
    /// </summary>
    private float[] xPos = { 0.7876f, 0.7516f, 0.4314f, 0.317f, 0.209f, 0.0425f, 0.4281f, 0.7386f, 0.781f, 0.7908f, 0.5163f, 0.1471f, 0.402f, 0.8725f, 0.9379f };		// X positions for anchor points
    private float[] yPos = { 0.6526f, 0.9404f, 0.9018f, 0.8175f, 0.6246f, 0.3579f, 0.614f, 0.6596f, 0.9333f, 0.6456f, 0.8667f, 0.5544f, 0.6421f, 0.5965f, 0.4f };			// Y positions for anchor points

    private FSprite[] hairRay;

    public CoolHair()
    {
        FSprite head = new FSprite("coolHair");
        AddChild(head);

        hairRay = new FSprite[15];		// Create an array of 15 hair sprites

        float headWidth = head.textureRect.width;
        float headHeight = head.textureRect.height;
        float headHalfWidth = headWidth * 0.5f;
        float headHalfHeight = headHeight * 0.5f;

        for (int i = 0; i < totalHairs; i++) {
            int humanI = i + 1;
            FSprite hairBit = new FSprite("coolHair" + humanI);
            // Anchoring at the right-bottom corner makes each strand rotate about its root.
            hairBit.anchorX = 1.0f;
            hairBit.anchorY = 0.0f;
            hairBit.rotation = hairRots[i];
            hairBit.x = headWidth * xPos[i] - headHalfWidth;
            hairBit.y = headHeight * yPos[i] - headHalfHeight;

            AddChild(hairBit);
            hairRay[i] = hairBit;
        }
    }

    public void ResetHair()				// Sets hair rotations to their default values
    {
        attempts = 0;
        for (int i = 0; i < totalHairs; i++) {
            FSprite thisHair = hairRay[i];
            thisHair.rotation = hairRots[i];
        }
    }

    public void MessHair()				// Grabs a random hair strand, and rotates it +/- Value of 7 to 15
    {
        // RXRandom.Int(8) gives 0..7, so the nudge is 7 to 14 degrees.
        int rHair = RXRandom.Int(totalHairs);

        int mRot = RXRandom.Int(8) + 7;     // Extent to which we want to mess it up

        FSprite lHair = hairRay[rHair];

        // Strands 0 to 12 bend positively and 13 to 14 negatively, each limited to 45 degrees from
        // its default.
        if (rHair < 13) {				// We want these hairs to bend in a certain direction (for now)
            if (lHair.rotation + mRot > hairRots[rHair] + 45) {	// If the nudge will make the rotation too big
                // Up to three retries on other random strands; after that the nudge goes the other
                // way rather than past the limit. attempts is reset after any applied nudge.
                if (attempts < 3) {
                    attempts++;
                    MessHair();
                    return;
                } else {
                    lHair.rotation = lHair.rotation - mRot;
                }
            } else {
                lHair.rotation = lHair.rotation + mRot;
            }
        } else {									// These hairs bend in the other direction
            if (lHair.rotation - mRot < hairRots[rHair] - 45) {	// If the nudge will make the rotation too big
                if (attempts < 3) {
                    attempts++;
                    MessHair();
                    return;
                } else {
                    lHair.rotation = lHair.rotation + mRot;

                }
            } else {
                lHair.rotation = lHair.rotation - mRot;

            }
        }
        attempts = 0;
    }
}
