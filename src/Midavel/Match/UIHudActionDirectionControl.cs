using UnityEngine;

namespace Midavel.Match
{
    // This class is based on the direction (related movement) in a 360 in the 
    // cartesian coordinate system. x = triangle | z = x | -x = circle | -z = square
    public class UIHudActionDirectionControl : UIHudActionControl
    {
        public UIHudMovementControl directionalControl;
        public bool flipHorizontal;
        public bool flipVertical;

        private bool tackleTrickConsumed;
        private bool passSwitchConsumed;
        private bool specialConsumed;

        /// <summary>
        /// Marks each held action as consumed, so Update does not press it again until the stick
        /// leaves that direction or is released.
        /// </summary>
        public override void ConsumeInput()
        {
            if (isTrickTacklePressed) {
                tackleTrickConsumed = true;
            }

            if (isPassSwitchPressed) {
                passSwitchConsumed = true;
            }

            if (isSpecialPressed) {
                specialConsumed = true;
            }

            base.ConsumeInput();
        }

        private void Update()
        {
            // Flags are rebuilt from the stick on every frame, so a press lasts only while the
            // stick points that way.
            ReleaseAll();

            if (directionalControl.isMoving) {
                Vector3 currentDirecton = directionalControl.currentDirection;

                // for 2 player we must take inversely the input direction
                if (flipHorizontal) {
                    currentDirecton.z = currentDirecton.z * -1;
                }

                if (flipVertical) {
                    currentDirecton.x = currentDirecton.x * -1;
                }

                // This threshold is checked on the unflipped direction; the flips only change
                // sign, so the magnitude is the same.
                if (directionalControl.currentDirection.sqrMagnitude <= 0.1f) {

                    // reset all isShoot consumers.
                    tackleTrickConsumed = passSwitchConsumed = specialConsumed = false;
                } else if (Mathf.Abs(currentDirecton.x) > Mathf.Abs(currentDirecton.z)) {

                    if (currentDirecton.x > 0) {
                        // 90 direction (triangle or square)
                        isSprintPressed = true;

                        // reset all isShoot consumers.
                        tackleTrickConsumed = passSwitchConsumed = specialConsumed = false;
                    } else {
                        // 270 direction (square or cicle)
                        isShootPressed = true;

                        // reset all isShoot consumers.
                        tackleTrickConsumed = passSwitchConsumed = specialConsumed = false;
                    }
                } else if (currentDirecton.z > 0) {
                    // 360 direction (x)

                    if (!passSwitchConsumed) {
                        // Fires only once per push; after ConsumeInput it stays off until the
                        // stick moves elsewhere or is released.
                        isPassSwitchPressed = true;
                    } else {

                        // reset all isShoot consumers.
                        tackleTrickConsumed = specialConsumed = false;
                    }
                } else {
                    // 180 direction

                    if (isTrickTackleActive) {
                        if (!tackleTrickConsumed) {
                            isTrickTacklePressed = true;
                        } else {

                            // reset all isShoot consumers.
                            passSwitchConsumed = specialConsumed = false;
                        }
                    } else {
                        if (!specialConsumed) {
                            isSpecialPressed = true;
                        } else {

                            // reset all isShoot consumers.
                            tackleTrickConsumed = passSwitchConsumed = false;
                        }
                    }
                }
            } else {

                // reset all isShoot consumers.
                tackleTrickConsumed = passSwitchConsumed = specialConsumed = false;
            }
        }
    }
}
