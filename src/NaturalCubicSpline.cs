/*
 * Builds a curve through a list of points from one cubic per span and keeps them in the shared
 * static mCubics list. Initialize clears that list and fills it through Compile for an open curve
 * or CompileClosed for a loop. The three-argument Curvize does this and then samples the result.
 * The two-argument Curvize, Eval, Tangent, Length and NormLength only read what the last
 * Initialize left. The x, y and z axes are each solved on their own with the same elimination
 * factors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Натуральный кубический сплайн

public static class NaturalCubicSpline     
{
    
    /// <summary>
    /// Shared by every method of the class, so only one spline exists at a time. Each Initialize
    /// call replaces its contents.
    /// </summary>
    private static List<Cubic> mCubics = new List<Cubic>();
    
    
    /// <summary>
    /// Finds a derivative B at each point by solving 2B0 + B1 = 3(p1 − p0), B(i−1) + 4Bi + B(i+1) =
    /// 3(p(i+1) − p(i−1)) and B(n−1) + 2Bn = 3(pn − p(n−1)) with forward elimination and back
    /// substitution. This is the natural-spline system: away from repeated points, first and second
    /// derivatives are continuous and the second derivative is zero at both ends. It then turns
    /// each span into four coefficients. It needs at least two points, because it reads index
    /// CurveCount − 1.
    /// </summary>
    private static void Compile(ref List<Vector3> theInput, float granularity)
    {
        int CurveCount = theInput.Count - 1;
        
    	//A
        Vector3[] D = new Vector3[CurveCount + 1];
        // D holds the reciprocal pivots of the elimination: 1/2 for the first row, 1/(4 −
        // previous) for interior rows and 1/(2 − previous) for the last row.
        D[0] = new Vector3(0.5f, 0.5f, 0.5f);
        
        for(int i = 1; i < CurveCount; ++i)
        {
            D[i].x = 1.0f / (4.0f - D[i - 1].x);
	    	D[i].y = 1.0f / (4.0f - D[i - 1].y);
	    	D[i].z = 1.0f / (4.0f - D[i - 1].z);
        }
    
		D[CurveCount].x = 1.0f / (2.0f - D[CurveCount - 1].x);
		D[CurveCount].y = 1.0f / (2.0f - D[CurveCount - 1].y);
		D[CurveCount].z = 1.0f / (2.0f - D[CurveCount - 1].z);

        //C
        Vector3[] D2 = new Vector3[CurveCount + 1];
        // D2 is the right-hand side after forward elimination, already multiplied by each row's
        // reciprocal pivot.
        D2[0].x = 3.0f * (theInput[1].x - theInput[0].x) * D[0].x;
        D2[0].y = 3.0f * (theInput[1].y - theInput[0].y) * D[0].y;
        D2[0].z = 3.0f * (theInput[1].z - theInput[0].z) * D[0].z;
        for (int i = 1; i < CurveCount; ++i)
        {
           D2[i].x = (3.0f * (theInput[i + 1].x - theInput[i - 1].x) - D2[i - 1].x) * D[i].x;
           D2[i].y = (3.0f * (theInput[i + 1].y - theInput[i - 1].y) - D2[i - 1].y) * D[i].y;
           D2[i].z = (3.0f * (theInput[i + 1].z - theInput[i - 1].z) - D2[i - 1].z) * D[i].z;
        }
        D2[CurveCount].x = (3.0f * (theInput[CurveCount].x - theInput[CurveCount - 1].x) - D2[CurveCount - 1].x) * D[CurveCount].x;
        D2[CurveCount].y = (3.0f * (theInput[CurveCount].y - theInput[CurveCount - 1].y) - D2[CurveCount - 1].y) * D[CurveCount].y;
        D2[CurveCount].z = (3.0f * (theInput[CurveCount].z - theInput[CurveCount - 1].z) - D2[CurveCount - 1].z) * D[CurveCount].z;


        //B
        Vector3[] B = new Vector3[CurveCount + 1];
        // Back substitution starts from the last point, where B equals D2. Example on one axis
        // with points 0 and 3: D = (0.5, 2/3) and D2 = (4.5, 3), so B = (3, 3). The span
        // coefficients then come out as c = 0 and d = 0, which is a straight line.
        B[CurveCount] = D2[CurveCount];
        for (int i = CurveCount - 1; i >= 0; --i)
        {
            B[i] = D2[i] - Vector3.Scale(D[i], B[i + 1]);
        }

        for (int i = 0; i < CurveCount; ++i)
        {
         // A span between identical points gets a constant cubic at that point, and the
         // coefficient step is skipped for it.
         if(theInput[i] == theInput[i + 1])
          {
           mCubics.Add(new Cubic(theInput[i], Vector3.zero, Vector3.zero, Vector3.zero, granularity));
           continue;   
          }
         
         var tCoord_1 = theInput[i];
         var tCoord_2 = B[i];
         // With a = p(i) and b = B(i), these c and d make a + b + c + d equal p(i+1) and b + 2c +
         // 3d equal B(i+1). Neighbouring spans therefore meet with matching position and slope.
         var tCoord_3 = new Vector3(3.0f * (theInput[i + 1].x - theInput[i].x) - 2.0f * B[i].x - B[i + 1].x,
           3.0f * (theInput[i + 1].y - theInput[i].y) - 2.0f * B[i].y - B[i + 1].y, 3.0f * (theInput[i + 1].z - theInput[i].z) - 2.0f * B[i].z - B[i + 1].z);
         var tCoord_4 = new Vector3(2.0f * (theInput[i].x - theInput[i + 1].x) + B[i].x + B[i + 1].x, 
          2.0f * (theInput[i].y - theInput[i + 1].y) + B[i].y + B[i + 1].y, 2.0f * (theInput[i].z - theInput[i + 1].z) + B[i].z + B[i + 1].z); 
         
           
         
         mCubics.Add(new Cubic(tCoord_1, tCoord_2, tCoord_3, tCoord_4, granularity));
            
        }


    }


    /// <summary>
    /// Same approach for a closed loop, where the first and last rows are also coupled to each
    /// other. Q holds the interior pivots, and D carries the extra column that this coupling
    /// creates. m, d0 and a0 eliminate the wrap-around last row step by step before that row is
    /// solved and back-substituted. The accesses at index 1 and indexLast − 1 need at least two
    /// input points.
    /// </summary>
    private static void CompileClosed(ref List<Vector3> theInput, float granularity)
    {
        int indexLast = theInput.Count - 1;
        Vector3[] D = new Vector3[indexLast + 1];
        Vector3[] Q = new Vector3[indexLast + 1];
        Vector3[] D2 = new Vector3[indexLast + 1];
        Vector3[] B = new Vector3[indexLast + 1];
        Vector3 R;
        
        D[1].x = D[1].y = D[1].z = Q[1].x = Q[1].y = Q[1].z = R.x = R.y = R.z = 0.25f;
        D2[0].x = R.x * 3 * (theInput[1].x - theInput[indexLast].x);
        D2[0].y = R.y * 3 * (theInput[1].y - theInput[indexLast].y);
        D2[0].z = R.z * 3 * (theInput[1].z - theInput[indexLast].z);
        Vector3 d0;
        Vector3 a0;
        Vector3 m = new Vector3(4.0f, 4.0f, 4.0f);

        // d0 starts as the last row's right-hand side, built from theInput[0] and
        // theInput[indexLast − 1]. m starts as that row's diagonal of 4, and a0 is the multiplier
        // that carries the elimination along the row.
        d0.x = 3 * (theInput[0].x - theInput[indexLast - 1].x);
        d0.y = 3 * (theInput[0].y - theInput[indexLast - 1].y);
        d0.z = 3 * (theInput[0].z - theInput[indexLast - 1].z);
        a0 = new Vector3(1.0f, 1.0f, 1.0f);
        for (int i = 1; i < indexLast; ++i)
        {
            Q[i + 1].x = R.x = 1.0f / (4.0f - Q[i].x);
            Q[i + 1].y = R.y = 1.0f / (4.0f - Q[i].y);
            Q[i + 1].z = R.z = 1.0f / (4.0f - Q[i].z);
            D[i + 1].x = -R.x * D[i].x;
            D[i + 1].y = -R.y * D[i].y;
            D[i + 1].z = -R.z * D[i].z;
            D2[i].x = R.x * (3.0f * (theInput[i + 1].x - theInput[i - 1].x) - D2[i - 1].x);
            D2[i].y = R.y * (3.0f * (theInput[i + 1].y - theInput[i - 1].y) - D2[i - 1].y);
            D2[i].z = R.z * (3.0f * (theInput[i + 1].z - theInput[i - 1].z) - D2[i - 1].z);

            m -= Vector3.Scale(a0, D[i]);
            d0 -= Vector3.Scale(a0, D2[i - 1]);
            a0 = Vector3.Scale(-Q[i], a0);
        }
        // Folds the final interior column into the last row, then divides to get B at indexLast.
        // Every earlier B needs that value through the D column.
        m -= Vector3.Scale((a0 + Vector3.one), (Q[indexLast] + D[indexLast]));
        D2[indexLast] = d0 - Vector3.Scale(a0 + Vector3.one, D2[indexLast - 1]);
        B[indexLast].x = D2[indexLast].x / m.x;
        B[indexLast].y = D2[indexLast].y / m.y;
        B[indexLast].z = D2[indexLast].z / m.z;
        B[indexLast - 1] = D2[indexLast - 1] - Vector3.Scale((Q[indexLast] + D[indexLast]), B[indexLast]);

        // Each B removes both the usual neighbour term and the wrap-around term, which is D(i+1)
        // scaled against B[indexLast].
        for (int i = indexLast - 2; i >= 0; --i)
            B[i] = D2[i] - Vector3.Scale(Q[i + 1], B[i + 1]) - Vector3.Scale(D[i + 1], B[indexLast]);

        // Same repeated-point rule and coefficient formulas as in the open case.
        for (int i = 0; i < indexLast; ++i)
        {
             if(theInput[i] == theInput[i + 1])
            {
             mCubics.Add(new Cubic(theInput[i], Vector3.zero, Vector3.zero, Vector3.zero, granularity));
             continue;   
            }

            var tCoord_1 = theInput[i];
            var tCoord_2 = B[i];
            var tCoord_3 = new Vector3(3.0f * (theInput[i + 1].x - theInput[i].x) - 2.0f * B[i].x - B[i + 1].x, 3.0f * (theInput[i + 1].y - theInput[i].y) - 2.0f * B[i].y - B[i + 1].y,
                3.0f * (theInput[i + 1].z - theInput[i].z) - 2.0f * B[i].z - B[i + 1].z); 
            var tCoord_4 = new Vector3(2.0f * (theInput[i].x - theInput[i + 1].x) + B[i].x + B[i + 1].x, 2.0f * (theInput[i].y - theInput[i + 1].y) + B[i].y + B[i + 1].y,
                2.0f * (theInput[i].z - theInput[i + 1].z) + B[i].z + B[i + 1].z); 
            
            
            mCubics.Add(new Cubic(tCoord_1, tCoord_2, tCoord_3, tCoord_4, granularity));


        }
        Debug.Log(indexLast);
        var tCoord_11 = theInput[indexLast];
        var tCoord_22 = B[indexLast];
        var tCoord_33 = new Vector3(3.0f * (theInput[indexLast + 1].x - theInput[indexLast].x) - 2.0f * B[indexLast].x - B[indexLast + 1].x,
          3.0f * (theInput[indexLast + 1].y - theInput[indexLast].y) - 2.0f * B[indexLast].y - B[indexLast + 1].y,
          3.0f * (theInput[indexLast + 1].z - theInput[indexLast].z) - 2.0f * B[indexLast].z - B[indexLast + 1].z);
        var tCoord_44 = new Vector3(2.0f * (theInput[indexLast].x - theInput[indexLast + 1].x) + B[indexLast].x + B[indexLast + 1].x,
           2.0f * (theInput[indexLast].y - theInput[indexLast + 1].y) + B[indexLast].y + B[indexLast + 1].y,
           2.0f * (theInput[indexLast].z - theInput[indexLast + 1].z) + B[indexLast].z + B[indexLast + 1].z);

        mCubics.Add(new Cubic(tCoord_11, tCoord_22, tCoord_33, tCoord_44, granularity));
    }
    


    /// <summary>
    /// Always clears the previous cubics first, so two inputs never mix.
    /// </summary>
    public static void Initialize(List<Vector3> inPoints, float granularity, bool closed)
    {
     mCubics.Clear();   
    
     if(closed)
     {
      NaturalCubicSpline.CompileClosed(ref inPoints, granularity);   
     }
     
     else
     {
      NaturalCubicSpline.Compile(ref inPoints, granularity);
     }   
    
    }
    
    

    /// <summary>
    /// Samples the cubics left by the last Initialize, and returns an empty list if Initialize has
    /// not run yet. Each cubic is sampled at t = 0, step, 2·step and so on while t stays at or
    /// below 1. Granularity 4 gives 5 samples per cubic, and the shared endpoint of neighbouring
    /// cubics appears twice.
    /// </summary>
    public static List<Vector3> Curvize(float granularity, bool closed)     
    {
     List<Vector3> output = new List<Vector3>();
     var step = 1.0f / granularity;
     for(var cubic = 0; cubic < CubicCount; cubic++)
      {
        var t = 0.0f;
        while(t <= 1.0f)    
        {
         output.Add(Eval(cubic, t));
         t += step;   
        }   
      } 
     
     return output;
    }
    
    /// <summary>
    /// Initializes from inPoints, then samples in the same way as the two-argument overload.
    /// </summary>
    public static List<Vector3> Curvize(List<Vector3> inPoints, float granularity, bool closed)
    {
     Initialize(inPoints, granularity, closed);
     List<Vector3> output = new List<Vector3>();
     var step = 1.0f / granularity;
     for(var cubic = 0; cubic < CubicCount; cubic++)
     {
        var t = 0.0f;
        while(t <= 1.0f)    
        {
         output.Add(Eval(cubic, t));
         t += step;   
        }   
     } 
     return output; 
    }

    public static int CubicCount
    {
        get
        {
            return NaturalCubicSpline.mCubics.Count;
        }
    }

    public static Vector3 Eval(int cubic, float time)
    {
        return NaturalCubicSpline.mCubics[cubic].Eval(time);
    }

    /// <summary>
    /// time covers the whole spline. The cubic index is (int)((count − 1) · time), and that cubic
    /// receives time − 1/count. Example with 4 cubics and time 0.5: index 1, local value 0.25.
    /// </summary>
    public static Vector3 Tangent(float time)
    {
        var cubic = (int)((NaturalCubicSpline.mCubics.Count - 1) * time);
        return NaturalCubicSpline.mCubics[cubic].Tangent(time - 1.0f / NaturalCubicSpline.mCubics.Count);
    }

    public static float Length(int cubic)
    {
        return NaturalCubicSpline.mCubics[cubic].Length;
    }

    public static float NormLength(int cubic)
    {
        return NaturalCubicSpline.mCubics[cubic].NormLength;
    }

}
