/*
 * Builds a randomly chosen cutting order for the HeadrigG4 tool and shows it in the UI. LoadOrders
 * defines a fixed set of orders, each with a length, quality, cut method and a list of billon
 * consigns. initialize picks one at random and asks it to spread the tool's remaining billons over
 * its consigns. That totals the products and fills a randomly shuffled stack of billons. The order
 * is handed to the tool, and one detail line is instantiated per product. SetTool must be called
 * before initialize, because initialize reads the billon count from the tool.
 */
using System.Collections.Generic;
using static Factory.Application.WFBillonParameters;
using UnityEngine;
using UnityEngine.UI;

using static Factory.Application.WFBillonParameters.Product;
using static Factory.Application.WFBillonParameters.WFDiameter;
using static Factory.Application.WFBillonParameters.WFQuality;
using static Factory.Application.WFBillonParameters.WFLength;
using static Factory.Exercise.HeadrigG4.WFd300;
using static Factory.Exercise.HeadrigG4.WFd400;
using static Factory.Exercise.HeadrigG4.WFd500;
using Factory.Exercise.HeadrigG4;

public class WFUIHeadrigG4ProgrammingOrder : MonoBehaviour
{
    /// <summary>
    /// Read-only wrapper around one consign, caching its diameter and the per-billon product counts
    /// it yields.
    /// </summary>
    public class BillonOrder
    {
        private WFDiameter m_Diameter;
        private WFAHeadrigG4Consign m_AssociatedConsign;
        private Dictionary<Product, int> m_ResultProducts;

        public BillonOrder(WFAHeadrigG4Consign associatedConsign)
        {
            m_AssociatedConsign = associatedConsign;
            m_Diameter = m_AssociatedConsign.GetDiameter();
            // The dictionary reference is kept as returned by the consign, not rebuilt here.
            m_ResultProducts = m_AssociatedConsign.GetResultProducts();
        }

        public int GetProductQuantity(Product product)
        {
            // A product this billon does not yield counts as zero instead of throwing
            // KeyNotFoundException.
            if (m_ResultProducts.ContainsKey(product))
            {
                return m_ResultProducts[product];
            }
            return 0;
        }

        public List<Product> GetAvailableProducts()
        {
            // Returns a new list, so callers can iterate or change it without touching the
            // dictionary's keys.
            return new List<Product>(m_ResultProducts.Keys);
        }

        public WFAHeadrigG4Consign GetConsign()
        {
            return m_AssociatedConsign;
        }
    }

    /// <summary>
    /// One order: its target length, quality and cut method, the billon kinds it may use, and,
    /// after SetRemainingBillons, the total product counts and the shuffled billon sequence.
    /// </summary>
    public class Order
    {
        private WFLength m_Length;
        private WFQuality m_Quality;
        private CutMethod m_CutMethod;

        private List<BillonOrder> m_AvailableBillons;
        /// <summary>
        /// Popped from the top, so the billon pushed last by SetRemainingBillons is served first.
        /// </summary>
        private Stack<BillonOrder> m_NextBillons;

        private Dictionary<Product, int> m_ProductQuantities;
        
        public WFLength length { get { return m_Length; } }
        public WFQuality quality { get { return m_Quality; } }
        public CutMethod cutMethod { get { return m_CutMethod; } }
        public Dictionary<Product, int> productQuantities { get { return m_ProductQuantities; } }

        private Order()
        {
        }

        public Order(WFLength length, WFQuality quality, CutMethod cutMethod, List<BillonOrder> availableBillons)
        {
            m_Length = length;
            m_Quality = quality;
            m_CutMethod = cutMethod;
            m_AvailableBillons = availableBillons;
        }

        /// <summary>
        /// Shares nbBillons as evenly as possible among the available billons, with the first ones
        /// getting the remainder. Each product total is the per-billon yield times that billon's
        /// share. It then draws billons at random, without replacement by count, onto the stack. It
        /// requires a non-empty billon list, otherwise the modulo divides by zero. Calling it again
        /// discards the previous totals and sequence.
        /// </summary>
        public void SetRemainingBillons(int nbBillons)
        {
            m_ProductQuantities = new Dictionary<Product, int>();
            m_NextBillons = new Stack<BillonOrder>();
            Dictionary<BillonOrder, int> remainingBillons = new Dictionary<BillonOrder, int>();
            int productQuantityEach = nbBillons / m_AvailableBillons.Count;
            int remainingProductQuantity = nbBillons % m_AvailableBillons.Count;
            for (int i = 0; i < m_AvailableBillons.Count; ++i)
            {
                // Example: 8 billons over 3 kinds gives each = 2 and remainder = 2, so the shares
                // are 3, 3, 2; with 2 billons over 3 kinds they are 1, 1, 0.
                int quantityToAdd = productQuantityEach + (i < remainingProductQuantity ? 1 : 0);
                // A billon kind with a zero share is left out entirely, so its products never
                // appear in the totals.
                if (quantityToAdd > 0)
                {
                    remainingBillons.Add(m_AvailableBillons[i], quantityToAdd);
                    List<Product> availableProducts = m_AvailableBillons[i].GetAvailableProducts();
                    for (int j = 0; j < availableProducts.Count; ++j)
                    {
                        Product product = availableProducts[j];
                        if (!m_ProductQuantities.ContainsKey(product))
                        {
                            m_ProductQuantities.Add(product, 0);
                        }
                        // Totals accumulate across billon kinds, so a product yielded by several
                        // kinds sums their contributions.
                        m_ProductQuantities[product] += m_AvailableBillons[i].GetProductQuantity(product) * quantityToAdd;
                    }

                }
            }
            while (remainingBillons.Count > 0)
            {
                Dictionary<BillonOrder, int>.Enumerator enumerator = remainingBillons.GetEnumerator();
                // Random.Range with ints excludes the upper bound, so stepNumber is a valid index
                // from 0 to Count - 1.
                int stepNumber = Random.Range(0, remainingBillons.Count);
                // The post-decrement test runs MoveNext stepNumber + 1 times, leaving the
                // enumerator on entry number stepNumber; for example, stepNumber 0 moves once, to
                // the first entry.
                while (stepNumber-- >= 0)
                {
                    enumerator.MoveNext();
                }
                var currentBillon = enumerator.Current.Key;
                m_NextBillons.Push(currentBillon);
                remainingBillons[currentBillon]--;
                // Removing a kind once its share is used up shrinks the draw range, so the loop
                // ends after exactly the number of billons that were shared out.
                if (remainingBillons[currentBillon] <= 0)
                {
                    remainingBillons.Remove(currentBillon);
                }
            }
        }

        public BillonOrder PeekNextBillon()
        {
            // Like Pop, this throws InvalidOperationException once the stack is empty or before
            // SetRemainingBillons has created it.
            return m_NextBillons.Peek();
        }

        public BillonOrder PopNextBillon()
        {
            return m_NextBillons.Pop();
        }

    }

    public Text m_OrderSurtitle;
    public Text m_OrderRef;
    public Text m_OrderContent;

    public GameObject m_OrderDetailsDiv;
    public GameObject m_OrderDetailPrefab;

    public GameObject m_OrderDetailsMT4Div;
    public GameObject m_OrderDetailMT4Prefab;

    /// <summary>
    /// Keyed by the "ORDER_n" names filled in LoadOrders; rebuilt from scratch on every call.
    /// </summary>
    public Dictionary<string, Order> m_Orders;

    private WFHeadrigG4Tool m_Tool;

    /// <summary>
    /// Every call creates new Order and consign objects, so no state from a previous initialize
    /// survives.
    /// </summary>
    private void LoadOrders()
    {
        m_Orders = new Dictionary<string, Order>();

        // Order1
        int lOrder1Length = (int)WFLength._3000;
        int lOrder1Quality = (int)WFQuality.Joinery;
        int lOrder1CutMethod = 1;
        List<BillonOrder> lAvailableBillonForOrder1 = new List<BillonOrder>();
        lAvailableBillonForOrder1.Add(new BillonOrder(new WFd300_04()));
        lAvailableBillonForOrder1.Add(new BillonOrder(new WFd400_08()));
        lAvailableBillonForOrder1.Add(new BillonOrder(new WFd500_01()));
        lAvailableBillonForOrder1.Add(new BillonOrder(new WFd300_06()));
        lAvailableBillonForOrder1.Add(new BillonOrder(new WFd400_10()));
        lAvailableBillonForOrder1.Add(new BillonOrder(new WFd500_03()));
        // The ints are cast back to the enum types, and the cut-method integers are converted
        // straight into CutMethod values.
        Order lOrderTmp = new Order((WFLength)lOrder1Length, (WFQuality)lOrder1Quality, (CutMethod)lOrder1CutMethod, lAvailableBillonForOrder1);
        m_Orders.Add("ORDER_1", lOrderTmp);
        // Order2 
        int lOrder2Length = (int)WFLength._3000;
        int lOrder2Quality = (int)WFQuality.Frame;
        int lOrder2CutMethod = 0;
        List<BillonOrder> lAvailableBillonForOrder2 = new List<BillonOrder>();
        lAvailableBillonForOrder2.Add(new BillonOrder(new WFd400_07()));
        lAvailableBillonForOrder2.Add(new BillonOrder(new WFd300_05()));
        lAvailableBillonForOrder2.Add(new BillonOrder(new WFd400_09()));
        lAvailableBillonForOrder2.Add(new BillonOrder(new WFd500_02()));
        lAvailableBillonForOrder2.Add(new BillonOrder(new WFd300_07()));
        lAvailableBillonForOrder2.Add(new BillonOrder(new WFd400_11()));
        lAvailableBillonForOrder2.Add(new BillonOrder(new WFd500_04()));
        lOrderTmp = new Order((WFLength)lOrder2Length, (WFQuality)lOrder2Quality, (CutMethod)lOrder2CutMethod, lAvailableBillonForOrder2);
        m_Orders.Add("ORDER_2", lOrderTmp);
        // Order3 
        int lOrder3Length = (int)WFLength._5000;
        int lOrder3Quality = (int)WFQuality.Frame;
        int lOrder3CutMethod = 0;
        List<BillonOrder> lAvailableBillonForOrder3 = new List<BillonOrder>();
        lAvailableBillonForOrder3.Add(new BillonOrder(new WFd400_07()));
        lAvailableBillonForOrder3.Add(new BillonOrder(new WFd300_05()));
        lAvailableBillonForOrder3.Add(new BillonOrder(new WFd400_09()));
        lAvailableBillonForOrder3.Add(new BillonOrder(new WFd500_02()));
        lAvailableBillonForOrder3.Add(new BillonOrder(new WFd300_07()));
        lAvailableBillonForOrder3.Add(new BillonOrder(new WFd400_11()));
        lAvailableBillonForOrder3.Add(new BillonOrder(new WFd500_04()));
        lOrderTmp = new Order((WFLength)lOrder3Length, (WFQuality)lOrder3Quality, (CutMethod)lOrder3CutMethod, lAvailableBillonForOrder3);
        m_Orders.Add("ORDER_3", lOrderTmp);
        // Order4 
        int lOrder4Length = (int)WFLength._5000;
        int lOrder4Quality = (int)WFQuality.Frame;
        int lOrder4CutMethod = 1;
        List<BillonOrder> lAvailableBillonForOrder4 = new List<BillonOrder>();
        lAvailableBillonForOrder4.Add(new BillonOrder(new WFd500_05()));
        lAvailableBillonForOrder4.Add(new BillonOrder(new WFd400_12()));
        lAvailableBillonForOrder4.Add(new BillonOrder(new WFd300_08()));
        lOrderTmp = new Order((WFLength)lOrder4Length, (WFQuality)lOrder4Quality, (CutMethod)lOrder4CutMethod, lAvailableBillonForOrder4);
        m_Orders.Add("ORDER_4", lOrderTmp);
        // Order5 
        int lOrder5Length = (int)WFLength._3000;
        int lOrder5Quality = (int)WFQuality.Frame;
        int lOrder5CutMethod = 1;
        List<BillonOrder> lAvailableBillonForOrder5 = new List<BillonOrder>();
        lAvailableBillonForOrder5.Add(new BillonOrder(new WFd500_06()));
        lAvailableBillonForOrder5.Add(new BillonOrder(new WFd400_13()));
        lOrderTmp = new Order((WFLength)lOrder5Length, (WFQuality)lOrder5Quality, (CutMethod)lOrder5CutMethod, lAvailableBillonForOrder5);
        m_Orders.Add("ORDER_5", lOrderTmp);
    }

    void Start()
    {
    }

    /// <summary>
    /// Call order matters: SetTool first, then this method, which reads the billon count from the
    /// tool and hands the configured order back to it.
    /// </summary>
    public void initialize()
    {
        m_OrderSurtitle.text = WFLocaleManager.GetValue("machineNameId3") + " - " + WFLocaleManager.GetValue("exerciseNameId6");
        // Random.Range with ints excludes the maximum, so the suffix runs from 1000 to 9998.
        m_OrderRef.text = WFLocaleManager.GetValue("orderRef") + Random.Range(1000, 9999);

        LoadOrders();

        string key = GetRandomOrder();
        Order lOrder = m_Orders[key];
        // The random order gets the billons currently left on the tool.
        lOrder.SetRemainingBillons(m_Tool.GetBillonLeft());
        m_Tool.SetOrder(lOrder);

        // Clear only queues the old detail lines for destruction, and Unity removes them at the
        // end of the frame, so they are still children during this call.
        Clear();
        // Quality value 0 is shown with the FRAME text, and any other value with JOINERY.
        string wood = ((int)lOrder.quality == 0) ? WFLocaleManager.GetValue("FRAME") : WFLocaleManager.GetValue("JOINERY");
        // The extra plot text is added only for cut method 0.
        string cutMethodText = ((int)lOrder.cutMethod == 0) ? "+ " + WFLocaleManager.GetValue("Plot")  + " " +  wood + " " : "";

        // The length enum's integer value is divided by 1000 with integer division, so any
        // remainder is dropped.
        m_OrderContent.text = $"{WFLocaleManager.GetValue("ORDER")} {wood} {cutMethodText}({WFLocaleManager.GetValue("length")} {((int)lOrder.length) / 1000}m)";

        Dictionary<Product, int> lQuantities = lOrder.productQuantities;

        List<Product> lProducts = new List<Product>(lQuantities.Keys);

        GameObject lOrderDetailPrefab = null;
        GameObject lOrderDiv = null;
        // More than four products switches to the alternative layout; exactly one of the two
        // containers is active.
        m_OrderDetailsMT4Div.SetActive(lProducts.Count > 4);
        m_OrderDetailsDiv.SetActive(lProducts.Count <= 4);

        lOrderDiv = (lProducts.Count > 4) ? m_OrderDetailsMT4Div : m_OrderDetailsDiv;
        lOrderDetailPrefab = (lProducts.Count > 4) ? m_OrderDetailMT4Prefab : m_OrderDetailPrefab;

        for (int i = 0; i < lProducts.Count; ++i)
        {
            int quantity = lQuantities[lProducts[i]];
            // Products with a zero total get no line, although they still count toward the layout
            // choice above.
            if (quantity > 0)
            {
                // The prefab must have a child named OrderDetailText with a Text component. The
                // label drops the first character of the product's enum name.
                Instantiate(lOrderDetailPrefab, lOrderDiv.transform).transform.Find("OrderDetailText").GetComponent<Text>().text = $"{quantity} X {lProducts[i].ToString().Substring(1)}mm {wood}";
            }
        }
    }

    public void SetTool(WFHeadrigG4Tool p_Tool)
    {
        m_Tool = p_Tool;
    }

    private string GetRandomOrder()
    {
        List<string> lKeys = new List<string>(m_Orders.Keys);
        // Random.Range excludes the upper bound, so every key can be picked; an empty dictionary
        // would make the index invalid.
        return lKeys[Random.Range(0, lKeys.Count)];
    }

    public void Show(bool p_Status)
    {
        gameObject.SetActive(p_Status);
    }

    private void Clear()
    {
        // Both containers are emptied whichever layout was used last, so switching layouts leaves
        // no stale lines.
        foreach (Transform child in m_OrderDetailsDiv.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in m_OrderDetailsMT4Div.transform)
        {
            Destroy(child.gameObject);
        }
    }
    
    public void AddMCQError()
    {
        // Forwards to the tool set by SetTool, so that must have happened first.
        m_Tool.AddMCQError();
    }
}
