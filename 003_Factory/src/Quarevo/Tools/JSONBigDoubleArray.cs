/*
 * Builds the JSON text of a number array directly as a string, appending each double as it is
 * added instead of keeping child nodes; Count tracks how many were added and ToString closes the
 * bracket.
 */
using System;
using System.Globalization;



namespace Quarevo.Tools
{



public class JSONBigDoubleArray : JSONNode
{
    private int mCount;
    private String mData;

	//*******************************************************************
	public JSONBigDoubleArray()
	//*******************************************************************
	{
		clear();
	}
	
    //*******************************************************************
    public override int Count
    //*******************************************************************
    {
    	get { return mCount; }
    }
	
    //*******************************************************************
    public void add( double pData )
    //*******************************************************************
    {
    	mCount ++;
    	if (mCount > 1)
    	{
    		// Invariant culture keeps '.' as the decimal point on any locale; adding 1.5 then 2
    		// gives "[ 1.5, 2", which ToString returns as "[ 1.5, 2 ]".
    		mData += ", " + pData.ToString(CultureInfo.InvariantCulture);
    	}
    	else
    	{
    		mData += pData.ToString(CultureInfo.InvariantCulture);
    	}
    }
	
    //*******************************************************************
    public override string ToString()
    //*******************************************************************
    {
        return mData + " ]";
    }

    //*******************************************************************
    public void clear()
    //*******************************************************************
    {
    	// Resets to the opening bracket alone, so an empty array prints as "[  ]".
    	mData = "[ ";
    	mCount = 0;
    }
}




}
