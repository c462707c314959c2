/*
 * Models one piece of wood on the canter line: its kind, length, diameter, the 3D object loaded
 * for it, and a budget of cuts. Pending cuts per product type are recorded with addPendingCut.
 * Each cut call spends one from both that product's entry and the overall left count, returning a
 * new billon of the product type with no cuts. Rotation is tracked only for HB billons. The sized
 * subclasses fix length 2000, a diameter and a cut budget that rises with diameter, and the
 * factory instantiates one of eight of them at random.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarevo;
using Quarevo.Rendering;
using Quarevo.Tools;

namespace Factory.Exercise.Canter
{
  public class WFCanterBillon
  {
    protected static string C_PRODUCTS_FOLDER = MbConstants.C_RES_MODELS_FOLDER + "Canter/Data/Products/";

    protected GameObject mObject;
    protected WFCanterBillonType mType;
    /// <summary>
    /// Pending cuts per product type; entries are removed when they reach zero in cut.
    /// </summary>
    protected Dictionary<WFCanterBillonType, int> mProductsList;
    /// <summary>
    /// Accumulated rotation in degrees, kept within -180 to 180 by rotate.
    /// </summary>
    protected float mRotation;
    protected WFCanterBillonLenght mLenght;
    protected WFCanterBillonDiameter mDiameter;
    /// <summary>
    /// Cuts still allowed; when zero, no product can be cut or reported as pending, whatever
    /// mProductsList holds.
    /// </summary>
    protected int mLeftCutCount;
    protected int mTotalCutCount;
    protected int mPassCount;

    /// <summary>
    /// The left count starts equal to the total, and the prefab is loaded immediately, so every
    /// construction, copies included, creates a new scene object.
    /// </summary>
    public WFCanterBillon(WFCanterBillonType pType, WFCanterBillonLenght pLenght, WFCanterBillonDiameter pDiameter, int pTotalCutCount)
    {
      mType = pType;
      mDiameter = pDiameter;
      mLenght = pLenght;
      mTotalCutCount = pTotalCutCount;
      mLeftCutCount = mTotalCutCount;
      mObject = produce(mType);
      mProductsList = new Dictionary<WFCanterBillonType, int>();
    }

    /// <summary>
    /// Builds a billon of another type from an existing one, keeping its size, remaining cuts and
    /// pass count. The assignment below makes both billons share one pending-cut dictionary
    /// instance, so a cut on either changes what the other reports.
    /// </summary>
    public WFCanterBillon(WFCanterBillonType pType, WFCanterBillon pCopyFrom) : this(pType, pCopyFrom.mLenght, pCopyFrom.mDiameter, pCopyFrom.mTotalCutCount)
    {
      mProductsList = pCopyFrom.mProductsList;
      mLeftCutCount = pCopyFrom.mLeftCutCount;
      mPassCount = pCopyFrom.mPassCount;
    }

    public WFCanterBillon(WFCanterBillon pCopyFrom) : this(pCopyFrom.mType, pCopyFrom)
    {

    }

    /// <summary>
    /// Counts of zero or less are ignored. The add branch also needs cuts left; with no cuts left,
    /// an existing entry is overwritten. For example, an entry of 2 with left count 0 becomes 3
    /// after adding 3.
    /// </summary>
    public void addPendingCut(WFCanterBillonType pCutType, int pCount)
    {
      if (pCount > 0)
      {
        if (isCutPossible(pCutType))
        {
          mProductsList[pCutType] += pCount;
        }
        else
        {
          mProductsList[pCutType] = pCount;
        }
      }
    }

    /// <summary>
    /// Returns 0 when the type has no entry or the billon has no cuts left.
    /// </summary>
    public int getPendingCut(WFCanterBillonType pCutType)
    {
      if (isCutPossible(pCutType))
      {
        return mProductsList[pCutType];
      }
      return 0;
    }

    /// <summary>
    /// Retourn l'objet 3D associé au plot
    /// </summary>
    public GameObject getGameObject()
    {
      return mObject;
    }
    /// <summary>
    /// Retourne le type de plot de l'EO
    /// </summary>
    public WFCanterBillonType getType()
    {
      return mType;
    }

    public void destroy()
    {
      MbGameObjectTools.Destroy<GameObject>(ref mObject);
    }

    /// <summary>
    /// Spends one cut of the given type. For example, an entry of 1 with 3 cuts left becomes no
    /// entry and 2 left. The returned billon has a total cut count of 0, so it can never be cut
    /// again. Returns null when the cut is not possible.
    /// </summary>
    public WFCanterBillon cut(WFCanterBillonType pCutType)
    {
      if (isCutPossible(pCutType))
      {
        mProductsList[pCutType] -= 1;
        mLeftCutCount -= 1;
        if(mProductsList[pCutType] == 0)
        {
          mProductsList.Remove(pCutType);
        }
        return new WFCanterBillon(pCutType, mLenght, mDiameter, 0);
      }
      return null;
    }

    public bool isCutPossible(WFCanterBillonType pCutType)
    {
      return hasMoreCut() && mProductsList.ContainsKey(pCutType) && mProductsList[pCutType] != 0;
    }

    public bool hasMoreCut()
    {
      return getLeftCutCount() != 0;
    }

    public int getLeftCutCount()
    {
      return mLeftCutCount;
    }

    public void addPass()
    {
      mPassCount++;
    }

    public int getPassCount()
    {
      return mPassCount;
    }

    /// <summary>
    /// Turns the object about its own position around the parent's right axis, or world forward
    /// when unparented; non-HB billons ignore the call.
    /// </summary>
    public void rotate(float pRotation)
    {
      if(shouldBeOriented())
      {
        Vector3 axis = Vector3.forward;

        if (getGameObject().transform.parent != null)
        {
          axis = getGameObject().transform.parent.right;
        }
        getGameObject().transform.RotateAround(getGameObject().transform.position, axis, pRotation);
        mRotation += pRotation;
        // Crossing a bound snaps to the opposite bound rather than wrapping by 360: 170 plus 20
        // gives -180, not -170.
        if(mRotation < -180f)
        {
          mRotation = 180f;
        }
        else if(mRotation > 180f)
        {
          mRotation = -180f;
        }
      }
    }

    /// <summary>
    /// Reports the stored angle shifted by half a turn: -30 gives 150, 30 gives -150, 0 gives -180.
    /// </summary>
    public float getRotation()
    {
      if(mRotation < 0)
      {
        return mRotation + 180;
      }
      return mRotation - 180;
    }

    public bool shouldBeOriented()
    {
      return getType() == WFCanterBillonType.CBT_HB;
    }

    public Vector3 getPosition()
    {
      return getGameObject().transform.position;
    }

    /// <summary>
    /// Prefab names for plot, STD and HB include the integer values of the length and diameter
    /// enums, so each size needs its own resource.
    /// </summary>
    protected GameObject produce(WFCanterBillonType pType)
    {
      string prefabName = "PLANK";
      switch (pType)
      {
        case WFCanterBillonType.CBT_PRODUCT_2:
        case WFCanterBillonType.CBT_PRODUCT_3:
        case WFCanterBillonType.CBT_PLANK:
          prefabName = "PLANK";
          break;
        case WFCanterBillonType.CBT_PRODUCT_1:
        case WFCanterBillonType.CBT_RAW_PLANK:
          prefabName = "RAWPLANK";
          break;
        case WFCanterBillonType.CBT_BEAM:
          prefabName = "BEAM";
          break;
        case WFCanterBillonType.CBT_PLOT:
          prefabName = "PLOT_" + getLenght() + "_" + getDiameter();
          break;
        case WFCanterBillonType.CBT_STD:
          prefabName = "STD_" + getLenght() + "_" + getDiameter();
          break;
        case WFCanterBillonType.CBT_HB:
          prefabName = "HB_" + getLenght() + "_" + getDiameter();
          break;
      }

      GameObject obj = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(C_PRODUCTS_FOLDER + prefabName, "product");
      // Light probe blending is set only when the prefab loaded; a missing resource returns null.
      if(obj!=null) obj.GetComponent<Renderer>().lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.BlendProbes;

      return obj;
    }

    public int getDiameter()
    {
      return (int)mDiameter;
    }

    public int getLenght()
    {
      return (int)mLenght;
    }

    public WFCanterBillonDiameter getEnumDiameter()
    {
      return mDiameter;
    }

    public WFCanterBillonLenght getEnumLenght()
    {
      return mLenght;
    }

    /// <summary>
    /// STD and HB billons are raised by half their diameter, converted from millimetres to scene
    /// units; other types get no offset.
    /// </summary>
    public Vector3 getLocalOffset()
    {
      if (getType() == WFCanterBillonType.CBT_STD || getType() == WFCanterBillonType.CBT_HB)
      {
        return new Vector3(0, getDiameter() * WFConstants.C_MM_TO_UNITY / 2f, 0f);
      }
      return Vector3.zero;
    }
  }

  public abstract class WFCanterBillon_2000_240 : WFCanterBillon
  {
    /// <summary>
    /// The last argument is the cut budget: 3 for 240, 4 for 300, 5 for 350 and 6 for 400.
    /// </summary>
    public WFCanterBillon_2000_240(WFCanterBillonType pType) : base(pType, WFCanterBillonLenght.CBL_2000, WFCanterBillonDiameter.CBD_240, 3)
    {
    }
  }

  public class WFCanterBillon_HB_2000_240 : WFCanterBillon_2000_240
  {
    public WFCanterBillon_HB_2000_240() : base(WFCanterBillonType.CBT_HB)
    {
    }
  }

  public class WFCanterBillon_STD_2000_240 : WFCanterBillon_2000_240
  {
    public WFCanterBillon_STD_2000_240() : base(WFCanterBillonType.CBT_STD)
    {
    }
  }

  public abstract class WFCanterBillon_2000_300 : WFCanterBillon
  {
    public WFCanterBillon_2000_300(WFCanterBillonType pType) : base(pType, WFCanterBillonLenght.CBL_2000, WFCanterBillonDiameter.CBD_300, 4)
    {
    }
  }

  public class WFCanterBillon_HB_2000_300 : WFCanterBillon_2000_300
  {
    public WFCanterBillon_HB_2000_300() : base(WFCanterBillonType.CBT_HB)
    {
    }
  }

  public class WFCanterBillon_STD_2000_300 : WFCanterBillon_2000_300
  {
    public WFCanterBillon_STD_2000_300() : base(WFCanterBillonType.CBT_STD)
    {
    }
  }

  public abstract class WFCanterBillon_2000_350 : WFCanterBillon
  {
    public WFCanterBillon_2000_350(WFCanterBillonType pType) : base(pType, WFCanterBillonLenght.CBL_2000, WFCanterBillonDiameter.CBD_350, 5)
    {
    }
  }

  public class WFCanterBillon_HB_2000_350 : WFCanterBillon_2000_350
  {
    public WFCanterBillon_HB_2000_350() : base(WFCanterBillonType.CBT_HB)
    {
    }
  }

  public class WFCanterBillon_STD_2000_350 : WFCanterBillon_2000_350
  {
    public WFCanterBillon_STD_2000_350() : base(WFCanterBillonType.CBT_STD)
    {
    }
  }

  public abstract class WFCanterBillon_2000_400 : WFCanterBillon
  {
    public WFCanterBillon_2000_400(WFCanterBillonType pType) : base(pType, WFCanterBillonLenght.CBL_2000, WFCanterBillonDiameter.CBD_400, 6)
    {
    }
  }

  public class WFCanterBillon_HB_2000_400 : WFCanterBillon_2000_400
  {
    public WFCanterBillon_HB_2000_400() : base(WFCanterBillonType.CBT_HB)
    {
    }
  }

  public class WFCanterBillon_STD_2000_400 : WFCanterBillon_2000_400
  {
    public WFCanterBillon_STD_2000_400() : base(WFCanterBillonType.CBT_STD)
    {
    }
  }

  /// <summary>
  /// Creates random STD or HB billons of length 2000 through reflection, which needs the public
  /// parameterless constructors the concrete subclasses declare.
  /// </summary>
  public class WFCanterBillonFactory
  {
    protected List<System.Type> mBillonsTypes;

    public WFCanterBillonFactory()
    {
      mBillonsTypes = new List<System.Type>();
      mBillonsTypes.Add(typeof(WFCanterBillon_HB_2000_240));
      mBillonsTypes.Add(typeof(WFCanterBillon_HB_2000_300));
      mBillonsTypes.Add(typeof(WFCanterBillon_HB_2000_350));
      mBillonsTypes.Add(typeof(WFCanterBillon_HB_2000_400));
      mBillonsTypes.Add(typeof(WFCanterBillon_STD_2000_240));
      mBillonsTypes.Add(typeof(WFCanterBillon_STD_2000_300));
      mBillonsTypes.Add(typeof(WFCanterBillon_STD_2000_350));
      mBillonsTypes.Add(typeof(WFCanterBillon_STD_2000_400));
    }

    public WFCanterBillon produce()
    {
      WFCanterBillon billon = ((WFCanterBillon)System.Activator.CreateInstance(mBillonsTypes[MbRandom.Range(0, mBillonsTypes.Count - 1)]));

      return billon;
    }
  }
}
