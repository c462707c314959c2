/*
 * Tallies the pieces cut from one billon against a headrig consign's product targets and scores
 * them against an order; it also registers two d240 consigns whose step queues describe those
 * cuts. A BillonCutResults builds one Result per target product when constructed and fixes the
 * order share then. Each Add call records a cut and counts it on the Result whose size it fits,
 * creating an UNKNOWN Result when none fits. GetOrderPercentage combines those counts with the
 * order share, while SetYieldResult only stores a yield computed elsewhere.
 */
using System;
using System.Collections.Generic;

using Quarevo.Logger;

using Factory.Application;

using UnityEngine;

using BillonProduct = Factory.Application.WFBillonParameters.Product;
using CutMethod = Factory.Application.WFBillonParameters.CutMethod;
using WFDiameter = Factory.Application.WFBillonParameters.WFDiameter;

namespace Factory.Exercise.HeadrigG4
{
    public class BillonCutResults
    {
        /// <summary>
        /// Every cut passed to Add, in call order, whether or not it matched a target.
        /// </summary>
        private List<Product> m_Products = new List<Product>();
        /// <summary>
        /// Target products first, in the order of the consign's keys, followed by UNKNOWN entries
        /// appended by Add for unmatched sizes.
        /// </summary>
        private List<Result> m_Results = new List<Result>();

        private WFAHeadrigG4Consign m_Consign;

        private WFBillon m_Billon;
        private float m_Yield;
        /// <summary>
        /// Share of the order, from 0 to 100, covered by the consign's targets; it stays 0 for a
        /// trap billon or an empty consign.
        /// </summary>
        private float m_OrderPercentage;

        public List<Product> products { get { return m_Products; } }
        public WFBillon billon { get { return m_Billon; } }
        public List<Result> results { get { return m_Results; } }
        public float yield { get { return m_Yield; } }

        public BillonCutResults(WFBillon billon, WFAHeadrigG4Consign consign, WFUIHeadrigG4ProgrammingOrder.Order order)
        {
            {
                m_Consign = consign;
                m_Billon = billon;

                // Maps each product to its target count; on an empty or null map the object keeps
                // no results and a zero order share.
                Dictionary<BillonProduct, int> _ResultProducts = consign.GetResultProducts();
                if(_ResultProducts == null || _ResultProducts.Count <= 0)
                {
                    MbLogger.LogWarning(string.Format("Invalid consign {0} : product list is empty.", consign));
                    return;
                }

                List<BillonProduct> _Keys = new List<BillonProduct>(_ResultProducts.Keys);
                for (int i = 0; i < _Keys.Count; i++)
                {
                    Vector2Int _ProductSize = WFBillonParameters.ConvertToValue(_Keys[i]);

                    // A second entry for a product already listed is logged and skipped, so each
                    // product has at most one Result.
                    if(m_Results.Find(p => p.Match(_Keys[i])) == null)
                        m_Results.Add(new Result(_Keys[i], _ProductSize, _ResultProducts[_Keys[i]]));
                    else
                        MbLogger.LogWarning("Duplicate entry " + _ProductSize);
                }

                m_OrderPercentage = 0.0f;
                // Trap billons skip the order comparison, so GetOrderPercentage returns 0 for
                // them.
                if(!billon.Trap)
                {
                    int _Result = 0;
                    int _OrderResult = 0;
                    for (int i = 0; i < results.Count; i++)
                    {
                        // Only targets for products the order asks for count. For example, targets
                        // of 4 and 2 for ordered products against order quantities 4, 2 and 4 give
                        // 6 out of 10.
                        if(order.productQuantities.ContainsKey(results[i].product))
                            _Result += results[i].targetResult;
                    }

                    _Keys = new List<BillonProduct>(order.productQuantities.Keys);
                    for (int i = 0; i < _Keys.Count; i++)
                    {
                        _OrderResult += order.productQuantities[_Keys[i]];
                    }

                    // With the example above, 6 / 10 * 100 gives 60.
                    m_OrderPercentage = (float)_Result / _OrderResult;
                    m_OrderPercentage *= 100.0f;
                }
            }
        }


        /// <summary>
        /// Call after construction, once per piece; the consign's result products must already be
        /// present for cuts to count toward targets.
        /// </summary>
        public void Add(WFCutContext cutType, Vector3 dimensions)
        {
            m_Products.Add(new Product(cutType, dimensions));

            // Only the y and z extents are kept, truncated to ints, so 27.9 becomes 27 before
            // matching.
            Vector2Int _Dimensions = new Vector2Int((int)dimensions.y, (int)dimensions.z);
            Result _RetValue;
            // Finished cuts are matched only against Results with a nonzero second dimension and
            // other cuts only against the rest, using the first match in list order.
            if (cutType == WFCutContext.CC_FINISHED)
                _RetValue = m_Results.Find(p => p.finishedProduct && p.Match(_Dimensions));
            else
                _RetValue = m_Results.Find(p => !p.finishedProduct && p.Match(_Dimensions));

            if(_RetValue == null)
            {
                // An unmatched size gets its own UNKNOWN Result with a zero target, so later cuts
                // of that size are counted there; it is flagged finished whenever its second
                // dimension is above 0, whatever the cut type.
                _RetValue = new Result(BillonProduct.UNKNOWN, _Dimensions, 0);
                m_Results.Add(_RetValue);
            }

            _RetValue.AddCut();
        }

        public void SetYieldResult(float result)
        {
            m_Yield = result;
        }

        /// <summary>
        /// Ratio of valid cuts to targets across known products, clamped to 1 and scaled by the
        /// order share: 3 cuts against 6 targets with a share of 60 gives 0.5 * 60 = 30. Surplus
        /// cuts cannot lift the result above the share.
        /// </summary>
        public float GetOrderPercentage()
        {
            float _Value = 0.0f;
            int _Count = 0;
            for (int i = 0; i < results.Count; i++)
            {
                // UNKNOWN results have zero targets and cuts off target, so they are left out of
                // both sums.
                if (results[i].product == BillonProduct.UNKNOWN)
                    continue;

                _Value += results[i].totalValidCut;
                _Count += results[i].targetResult;
            }

            // When no targets are summed, the raw cut count stays in place and the clamp turns any
            // positive count into 1.
            if(_Count > 0)
                _Value /= _Count;

            return Mathf.Clamp01(_Value) * m_OrderPercentage;
        }


        /// <summary>
        /// Raw record of one cut: its context and the unrounded dimensions given to Add.
        /// </summary>
        public class Product
        {
            public WFCutContext cutType { get; private set; }
            public Vector3 dimensions { get; private set; }

            public Product(WFCutContext cutType, Vector3 dimensions)
            {
                this.cutType = cutType;
                this.dimensions = dimensions;
            }
        }

        /// <summary>
        /// One expected or observed piece size with its target and the number of cuts counted
        /// against it.
        /// </summary>
        public class Result
        {
            private BillonProduct m_Product;
            private Vector2Int m_Dimensions;

            private int m_TargetResult;
            private int m_ValidCut;
            private bool m_FinishedProduct;

            public int targetResult { get { return m_TargetResult; } }
            public int totalValidCut { get { return m_ValidCut; } }
            public bool finishedProduct { get { return m_FinishedProduct; } }
            public Vector2Int dimensions { get { return m_Dimensions; } }
            public BillonProduct product { get { return m_Product; } }

            public Result(BillonProduct product, Vector2Int dimensions, int target)
            {
                m_Product = product;

                m_Dimensions = dimensions;
                // A second dimension of 0 marks a size given by one measure only, which Match
                // treats as a single side.
                m_FinishedProduct = m_Dimensions.y > 0;

                m_TargetResult = target;
            }

            

            /// <summary>
            /// Tests a against the bounds b - margin and b + margin through IsInRange; the ints
            /// from Match widen to float.
            /// </summary>
            private bool EqualDelta(float a, float b, float margin)
            {
                return a.IsInRange(b - margin, b + margin);
            }

            private bool EqualDelta1(float a, float b)
            {
                return EqualDelta(a, b, 1.0f);
            }

            /// <summary>
            /// A sized product matches in either orientation within 1 on each side, so a stored
            /// (100, 27) accepts (27, 101). A single-measure product matches when either side of
            /// the cut is within 1 of its first dimension.
            /// </summary>
            public bool Match(Vector2Int dimensions)
            {
                if (finishedProduct)
                    return (EqualDelta1(dimensions.x, m_Dimensions.x) && EqualDelta1(dimensions.y, m_Dimensions.y)) || (EqualDelta1(dimensions.x, m_Dimensions.y) && EqualDelta1(dimensions.y, m_Dimensions.x));
                
                return EqualDelta1(dimensions.x, m_Dimensions.x) || EqualDelta1(dimensions.y, m_Dimensions.x);
            }

            public bool Match(BillonProduct product)
            {
                return m_Product == product;
            }

            public void AddCut()
            {
                m_ValidCut += 1;
            }
        }
    }

    public class WFd240
    {
        /// <summary>
        /// The standard d240 consign is added only when retake instructions are not requested,
        /// while the trap is always added.
        /// </summary>
        public static void Register(WFHeadrigG4ConsignsManager pConsignStack, bool addRetakesInstructions)
        {
            if (addRetakesInstructions == false) {
                //  Ajout du plot d240 standard
                pConsignStack.add(new WFd240_01());
            }

                //  Ajout de la trap d240 standard
            pConsignStack.AddTrap(new WFd240_Trap());

        }

        /// <summary>
        /// Shared base that pins the diameter of both d240 consigns to 240.
        /// </summary>
        public abstract class WFAHeadrigG4Consign_d240 : WFAHeadrigG4Consign
        {
            public override WFDiameter diameter
            {
                get { return WFDiameter._240; }
            }
        }



        public class WFd240_Trap : WFAHeadrigG4Consign_d240
        {
            public override Factory.Application.WFBillonParameters.CutMethod cutMethod
            {
                get
                {
                    return Factory.Application.WFBillonParameters.CutMethod.Plot;
                }
            }

            /// <summary>
            /// Queue yields steps in the order they are enqueued; this one turns the billon once
            /// and ends with an evacuate step for the finished piece.
            /// </summary>
            protected override System.Collections.Generic.Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                System.Collections.Generic.Queue<WFHeadrigG4ConsignStep> _Q = new System.Collections.Generic.Queue<WFHeadrigG4ConsignStep>();


                _Q.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                _Q.Enqueue(new WFHeadrigG4ConsignStepCut(27.0f, WFCutContext.CC_SECONDARY));
                _Q.Enqueue(new WFHeadrigG4ConsignStepCut(27.0f, WFCutContext.CC_SECONDARY));
                _Q.Enqueue(new WFHeadrigG4ConsignStepRotate(180.0f));
                _Q.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _Q.Enqueue(new WFHeadrigG4ConsignStepCut(27.0f, WFCutContext.CC_SECONDARY));
                _Q.Enqueue(new WFHeadrigG4ConsignStepCut(27.0f, WFCutContext.CC_SECONDARY));
                _Q.Enqueue(new WFHeadrigG4ConsignStepCut(27.0f, WFCutContext.CC_SECONDARY));
                _Q.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 27.0f));


                return (_Q);
            }
        }


        public class WFd240_01 : WFAHeadrigG4Consign_d240
        {
            public override Factory.Application.WFBillonParameters.CutMethod cutMethod
            {
                get
                {
                    return Factory.Application.WFBillonParameters.CutMethod.Quartelot;
                }
            }


            /// <summary>
            /// Cuts one face, turns 180, cuts the opposite face, turns 90 and repeats the pair,
            /// then evacuates the finished piece; the order of steps is the order the queue returns
            /// them.
            /// </summary>
            protected override System.Collections.Generic.Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                System.Collections.Generic.Queue<WFHeadrigG4ConsignStep> _Q = new System.Collections.Generic.Queue<WFHeadrigG4ConsignStep>();


                _Q.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                _Q.Enqueue(new WFHeadrigG4ConsignStepCut(15.0f, WFCutContext.CC_SECONDARY));
                _Q.Enqueue(new WFHeadrigG4ConsignStepRotate(180.0f));
                _Q.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _Q.Enqueue(new WFHeadrigG4ConsignStepCut(15.0f, WFCutContext.CC_SECONDARY));
                _Q.Enqueue(new WFHeadrigG4ConsignStepRotate(90.0f, 150.0f));
                _Q.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                _Q.Enqueue(new WFHeadrigG4ConsignStepCut(15.0f, WFCutContext.CC_SECONDARY));
                _Q.Enqueue(new WFHeadrigG4ConsignStepRotate(180.0f));
                _Q.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _Q.Enqueue(new WFHeadrigG4ConsignStepCut(15.0f, WFCutContext.CC_SECONDARY));
                _Q.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 150.0f));


                return (_Q);
            }
        }
    }
}
