/*
 * Holds exactly four bornes in one array, indexed by the numeric value of WFBorneId, and fans
 * calls out to them. The query methods walk the array in order. The "Some" queries return true at
 * the first match, and the "all" query returns false at the first miss. The command methods
 * forward to every borne or claw whatever its state, and each element decides for itself whether
 * to act. The named borne and claw properties all go through getBorne.
 */
namespace Factory.Exercise.HeadrigG4
{
    public class WFBorneElementSet
    {
        /// <summary>
        /// The position in this array equals (int)WFBorneId, from BID_1 at 0 to BID_4 at 3.
        /// </summary>
        protected WFBorneElement[] mSet;

        public WFBorneElement BorneElement1 {
            get { return getBorne(WFBorneId.BID_1); }
        }

        public WFBorneElement BorneElement2 {
            get { return getBorne(WFBorneId.BID_2); }
        }

        public WFBorneElement BorneElement3 {
            get { return getBorne(WFBorneId.BID_3); }
        }

        public WFBorneElement BorneElement4 {
            get { return getBorne(WFBorneId.BID_4); }
        }

        public WFClawElement ClawElement1 {
            get { return BorneElement1.ClawElement; }
        }

        public WFClawElement ClawElement2 {
            get { return BorneElement2.ClawElement; }
        }

        public WFClawElement ClawElement3 {
            get { return BorneElement3.ClawElement; }
        }

        public WFClawElement ClawElement4 {
            get { return BorneElement4.ClawElement; }
        }

        public WFBorneElementSet(Quarevo.Animations.MbAnimations pAnimations, string[] pClawCollideNames) {
            // Every borne gets the same claw collider names and animation set. Each constructor
            // enables its borne, so all four start enabled.
            mSet = new WFBorneElement[4] {
                new WFBorneElement(WFBorneId.BID_1, pClawCollideNames, pAnimations),
                new WFBorneElement(WFBorneId.BID_2, pClawCollideNames, pAnimations),
                new WFBorneElement(WFBorneId.BID_3, pClawCollideNames, pAnimations),
                new WFBorneElement(WFBorneId.BID_4, pClawCollideNames, pAnimations)
            };
        }

        /// <summary>
        /// There is no range check, so an id outside 0..3 throws IndexOutOfRangeException.
        /// </summary>
        public WFBorneElement getBorne(WFBorneId pId) {
            return mSet[(int) pId];
        }

        public bool hasActiveBorne() {
            return getFirstActiveBorne() != null;
        }

        /// <summary>
        /// Returns the lowest-numbered enabled borne, or null when none is enabled.
        /// </summary>
        public WFBorneElement getFirstActiveBorne() {
            foreach (var element in mSet) {
                if (element.isEnabled()) {
                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// At least two bornes must be enabled. For example, with only borne 1 enabled this returns
        /// false.
        /// </summary>
        public bool hasMinimumEnabledQuantity() {
            return getEnabledQuantity() >= 2;
        }

        protected int getEnabledQuantity() {
            var quantity = 0;
            foreach (var element in mSet) {
                if (element.isEnabled()) {
                    ++quantity;
                }
            }

            return quantity;
        }

        /// <summary>
        /// True while any caisson is still in a bounded move, such as the move applied when a borne
        /// is enabled.
        /// </summary>
        public bool hasSomeBornesChangingState() {
            foreach (var element in mSet) {
                if (element.isChangingState()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True as soon as one claw reports that it intersects the blade.
        /// </summary>
        public bool isSomeClawsCollideBlade() {
            foreach (var element in mSet) {
                if (element.ClawElement.isIntersectBlade()) {
                    return true;
                }
            }

            return false;
        }

        public bool isSomeClawsAnimationEnded() {
            foreach (var element in mSet) {
                if (element.ClawElement.isClawAnimationEnded()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Forwarded to all four claws, including those of disabled bornes.
        /// </summary>
        public void onUnClawing() {
            foreach (var element in mSet) {
                element.ClawElement.onUnClawing();
            }
        }

        public void onClawing() {
            foreach (var element in mSet) {
                element.ClawElement.onClawing();
            }
        }

        public bool isSomeClawsAnimationPosBoundsEnabled() {
            foreach (var element in mSet) {
                if (element.ClawElement.isClawAnimationPosBoundsEnabled()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every claw gets the same weak and strong positions, with strong as the default.
        /// </summary>
        public void initializeClawsSupportAnimation(float pWeakPos, float pStrongPos, bool pStrongByDefault = true) {
            foreach (var element in mSet) {
                element.ClawElement.initializeClawSupportAnimation(pWeakPos, pStrongPos, pStrongByDefault);
            }
        }

        public void onClawsSupportPosChanged(bool pStrongPos, float pSpeed) {
            foreach (var element in mSet) {
                element.ClawElement.onClawSupportPosChanged(pStrongPos, pSpeed);
            }
        }

        /// <summary>
        /// True when at least one claw's support is at the given strong position.
        /// </summary>
        public bool isSomeClawsSupportStrongPos(float pStrongPos) {
            foreach (var element in mSet) {
                if (element.ClawElement.isClawSupportStrongPos(pStrongPos)) {
                    return true;
                }
            }

            return false;
        }

        public bool isSomeCaissonsShifting() {
            foreach (var element in mSet) {
                if (element.IsShifting) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Bornes that are disabled or already shifting ignore this inside beginShiftCaisson.
        /// </summary>
        public void beginShiftCaissons(float pDelta) {
            foreach (var element in mSet) {
                element.beginShiftCaisson(pDelta);
            }
        }

        /// <summary>
        /// Only bornes that are enabled and shifting act on this. The others keep their state.
        /// </summary>
        public void endShiftCaissons() {
            foreach (var element in mSet) {
                element.endShiftCaisson();
            }
        }
        
        /// <summary>
        /// The array always has four entries, so true means all four caisson speeds are exactly
        /// zero.
        /// </summary>
        public bool areAllCaissonsAnimationSpeedZero() {
            foreach (var element in mSet) {
                if (!element.isCaissonAnimationSpeedZero())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
