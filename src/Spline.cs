using UnityEngine;


/// <summary>
/// A library of functions for computing Catmull-Rom splines.
/// 
/// Derived from finding a polynomial such that it meets all our criteria, that is:
///  - It is C1 continuous yet
///  - Contains the two points specified
///  - Matches the specified tangents exactly at the two end points.
/// 
/// The above conditions amount to specifying 4 constraints on cubic polynomials 
/// (two on the position  of the two ends, and two on the velocity). 
/// 
/// From the derivation the code looks really simple, and rather intuitive.
/// The 't' variable is a parameter from 0 to 1 that specifies the point we
/// want to evaluate along the spline.
/// </summary>
public static class Spline {

  // Computes a spline with identity tangents (towards and away) and points a distance of one edge past both ends
  public static Vector2 CatmullRomWithOvershoot( Vector2[] path, float progress, float linearUndershoot = 1, float linearOvershoot = 1) {
    // Progress is a segment index plus a fraction: 2.25 evaluates a quarter of the way from
    // path[2] to path[3].
    int pointIndex = Mathf.FloorToInt(progress);
    int lastIndex = path.Length - 1;

    // Clamping lets progress past either end reuse the end points instead of indexing out of
    // range.
    Vector2 p1 = path[Mathf.Clamp(pointIndex, 0, lastIndex)];
    Vector2 p2 = path[Mathf.Clamp(pointIndex+1, 0, lastIndex)];

    Vector2 delta = p2-p1;

    Vector2 p0;
    // Before the first point there is no real neighbour, so a phantom point is extrapolated
    // backwards along the first edge, scaled by linearUndershoot.
    if (pointIndex <= 0) {
      p0 = p1 - delta * linearUndershoot;
    } else {
      p0 = path[pointIndex - 1];
    }
    
    Vector2 p3;
    // Past the last point a phantom p3 continues the final edge forward, scaled by
    // linearOvershoot; with 1 it lies one edge length beyond p2.
    if (pointIndex+2 >= path.Length) {
      p3 = p2 + delta * linearOvershoot;
    } else {
      p3 = path[pointIndex+2];
    }

    // Needs at least one point; an empty path throws.
    return CatmullRom(p0, p1, p2, p3, progress - pointIndex);
  }

  // Computes a spline with identity tangents (towards and away) and points a distance of one edge past both ends
  public static Vector3 CatmullRomWithOvershoot( Vector3[] path, float progress, float linearUndershoot = 1, float linearOvershoot = 1) {
    int pointIndex = Mathf.FloorToInt(progress);
    int lastIndex = path.Length - 1;

    Vector3 p1 = path[Mathf.Clamp(pointIndex, 0, lastIndex)];
    Vector3 p2 = path[Mathf.Clamp(pointIndex+1, 0, lastIndex)];

    Vector3 delta = p2-p1;

    Vector3 p0;
    if (pointIndex <= 0) {
      p0 = p1 - delta * linearUndershoot;
    } else {
      p0 = path[pointIndex - 1];
    }
    
    Vector3 p3;
    if (pointIndex+2 >= path.Length) {
      p3 = p2 + delta * linearOvershoot;
    } else {
      p3 = path[pointIndex+2];
    }

    return CatmullRom(p0, p1, p2, p3, progress - pointIndex);
  }
  
  // Computes a derivative of a spline with identity tangents (towards and away) and points a distance of one edge past both ends
  public static Vector3 CatmullRomDerivativeWithOvershoot( Vector3[] path, float progress, float linearUndershoot = 1, float linearOvershoot = 1) {
    int pointIndex = Mathf.FloorToInt(progress);
    int lastIndex = path.Length - 1;

    Vector3 p1 = path[Mathf.Clamp(pointIndex, 0, lastIndex)];
    Vector3 p2 = path[Mathf.Clamp(pointIndex+1, 0, lastIndex)];

    Vector3 delta = p2-p1;

    Vector3 p0;
    if (pointIndex <= 0) {
      p0 = p1 - delta * linearUndershoot;
    } else {
      p0 = path[pointIndex - 1];
    }
    
    Vector3 p3;
    if (pointIndex+2 >= path.Length) {
      p3 = p2 + delta * linearOvershoot;
    } else {
      p3 = path[pointIndex+2];
    }

    return CatmullRomDerivative(p0, p1, p2, p3, progress - pointIndex);
  }
  
  // Computes a (second! ) derivative of a spline with identity tangents (towards and away) and points a distance of one edge past both ends
  public static Vector3 CatmullRomSecondDerivativeWithOvershoot( Vector3[] path, float progress, float linearUndershoot = 1, float linearOvershoot = 1) {
    int pointIndex = Mathf.FloorToInt(progress);
    int lastIndex = path.Length - 1;

    Vector3 p1 = path[Mathf.Clamp(pointIndex, 0, lastIndex)];
    Vector3 p2 = path[Mathf.Clamp(pointIndex+1, 0, lastIndex)];

    Vector3 delta = p2-p1;

    Vector3 p0;
    if (pointIndex <= 0) {
      p0 = p1 - delta * linearUndershoot;
    } else {
      p0 = path[pointIndex - 1];
    }
    
    Vector3 p3;
    if (pointIndex+2 >= path.Length) {
      p3 = p2 + delta * linearOvershoot;
    } else {
      p3 = path[pointIndex+2];
    }

    return CatmullRomSecondDerivative(p0, p1, p2, p3, progress - pointIndex);
  }
  
  /// <summary>
  /// Points from firstLoopElement onward form a closed cycle; earlier elements are never used.
  /// Negative progress can give a negative modulo and index out of range.
  /// </summary>
  public static Vector2 CatmullRomLoop( Vector2[] path, float progress, int firstLoopElement = 0) {
    int pointIndex = Mathf.FloorToInt(progress);

    int cycleLength = path.Length - firstLoopElement;

    // Adding cycleLength before subtracting 1 keeps the index non-negative at pointIndex 0,
    // wrapping to the last loop point.
    return CatmullRom(
      path[firstLoopElement + ((pointIndex + cycleLength - 1) % cycleLength)],
      path[firstLoopElement + ((pointIndex) % cycleLength)],
      path[firstLoopElement + ((pointIndex+1) % cycleLength)],
      path[firstLoopElement + ((pointIndex+2) % cycleLength)],
      progress - pointIndex
    );
  }

  public static Vector2 CatmullRom( Vector2[] path, float progress) {
    int pointIndex = Mathf.FloorToInt(progress);
    int limit = path.Length - 1;

    // Clamping repeats the end points as neighbours, so the curve starts and ends with zero-reach
    // tangent from a duplicated point rather than an extrapolated one.
    return CatmullRom(
      path[Mathf.Clamp(pointIndex-1, 0, limit)],
      path[Mathf.Clamp(pointIndex, 0, limit)],
      path[Mathf.Clamp(pointIndex+1, 0, limit)],
      path[Mathf.Clamp(pointIndex+2, 0, limit)],
      progress - pointIndex
    );
  }
  
  public static Vector3 CatmullRom( Vector3[] path, float progress) {
    int pointIndex = Mathf.FloorToInt(progress);
    int limit = path.Length - 1;
    return CatmullRom(
      path[Mathf.Clamp(pointIndex-1, 0, limit)],
      path[Mathf.Clamp(pointIndex, 0, limit)],
      path[Mathf.Clamp(pointIndex+1, 0, limit)],
      path[Mathf.Clamp(pointIndex+2, 0, limit)],
      progress - pointIndex
    );
  }
  
  public static Vector3 CatmullRomDerivative( Vector3[] path, float progress) {
    int pointIndex = Mathf.FloorToInt(progress);
    int limit = path.Length - 1;
    return CatmullRomDerivative(
      path[Mathf.Clamp(pointIndex-1, 0, limit)],
      path[Mathf.Clamp(pointIndex, 0, limit)],
      path[Mathf.Clamp(pointIndex+1, 0, limit)],
      path[Mathf.Clamp(pointIndex+2, 0, limit)],
      progress - pointIndex
    );
  }
  
  public static Vector3 CatmullRomSecondDerivative( Vector3[] path, float progress) {
    int pointIndex = Mathf.FloorToInt(progress);
    int limit = path.Length - 1;
    return CatmullRomSecondDerivative(
      path[Mathf.Clamp(pointIndex-1, 0, limit)],
      path[Mathf.Clamp(pointIndex, 0, limit)],
      path[Mathf.Clamp(pointIndex+1, 0, limit)],
      path[Mathf.Clamp(pointIndex+2, 0, limit)],
      progress - pointIndex
    );
  }
  
  // Convenience function with nice names.
  public static float CatmullRom(float p0, float p1, float p2, float p3, float t) {
    float t2 = t*t;
    float t3 = t2*t;

    // At t = 0 this gives p1 and at t = 1 gives p2; the tangent at each is half the span between
    // its neighbours.
    return 0.5f * ((2f * p1) + (p2 - p0) * t + (2.0f * p0 - 5.0f * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
  }

  // Convenience function with nice names.
  public static Vector2 CatmullRom(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t) {
    float t2 = t*t;
    float t3 = t2*t;

    return 0.5f * ((2f * p1) + (p2 - p0) * t + (2.0f * p0 - 5.0f * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
  }

  // Convenience function with nice names.
  public static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
    float t2 = t*t;
    float t3 = t2*t;

    return 0.5f * ((2f * p1) + (p2 - p0) * t + (2.0f * p0 - 5.0f * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
  }
  
  // Convenience function with nice names.
  public static float CatmullRomDerivative(float p0, float p1, float p2, float p3, float t) {
    float t2 = t*t;

    // Term-by-term derivative of the cubic above, with respect to t in one segment, not to arc
    // length.
    return 0.5f * (p2 - p0) + (2.0f * p0 - 5.0f * p1 + 4 * p2 - p3) * t + (1.5f * (p3 - p0) + 4.5f * (p1 - p2)) * t2;
  }
  
  // Convenience function with nice names.
  public static Vector2 CatmullRomDerivative(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t) {
    float t2 = t*t;

    return 0.5f * (p2 - p0) + (2.0f * p0 - 5.0f * p1 + 4 * p2 - p3) * t + (1.5f * (p3 - p0) + 4.5f * (p1 - p2)) * t2;
  }

  // Convenience function with nice names.
  public static Vector3 CatmullRomDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
    float t2 = t*t;

    return 0.5f * (p2 - p0) + (2.0f * p0 - 5.0f * p1 + 4 * p2 - p3) * t + (1.5f * (p3 - p0) + 4.5f * (p1 - p2)) * t2;
  }
  
  // Convenience function with nice names.
  public static Vector3 CatmullRomSecondDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
    // Derivative of the expression above; it is linear in t, so curvature changes linearly within
    // a segment.
    return 3 * (p3-p0 + 3*(p1-p2)) * t + (2.0f * p0 - 5.0f * p1 + 4 * p2 - p3);
  }
  
  
  /// <summary>
  /// Returns line.Length * subdivs + 1 points: each input point followed by subdivs - 1
  /// interpolated ones, then the last point again. Null or empty input returns null.
  /// </summary>
  public static Vector2[] CatmullRom( Vector2[] line, int subdivs) {
    if (line == null || line.Length < 1) {
      return null;
    }
    
    Vector2[] spline = new Vector2[Mathf.FloorToInt((float)(line.Length*subdivs))+1];
    float inc = 1/(float)subdivs;
    
    // p0 and p1 both start at line[0], so the first segment uses the start point as its own
    // previous neighbour.
    Vector2 p0 = line[0];
    Vector2 p1 = line[0];
    Vector2 p2 = line[Mathf.Min(1, line.Length-1)];
    Vector2 p3 = line[Mathf.Min(2, line.Length-1)];
    
    int i = 0;
    for (int j=0; j<line.Length; j++) {
      // Near the end p3 is not advanced and keeps its last value, repeating the final point as
      // neighbour.
      if (j+2 < line.Length){
        p3 = line[j + 2];
      }
      int limit = i + subdivs;
      // Input points are copied exactly rather than evaluated, so the result passes through them
      // without rounding.
      spline[i++] = line[j];

      float t = inc;
      while(i < limit){
        spline[i++] = CatmullRom(p0, p1, p2, p3, t);
        t += inc;
      }
      p0 = p1;
      p1 = p2;
      p2 = p3;
    }
    // Closes the array with the final point so its length matches the allocation.
    spline[i] = line[line.Length-1];
    
    return spline;
  }
  
  
  public static Vector2[] CatmullRomDerivative( Vector2[] line, int subdivs) {
    // Needs at least two points and one subdivision; otherwise returns null.
    if (line == null || line.Length < 2 || subdivs < 1) {
      return null;
    }
    
    Vector2[] spline = new Vector2[Mathf.FloorToInt((float)(line.Length*subdivs))+1];
    float inc = 1/(float)subdivs;
    
    Vector2 p0 = line[0];
    Vector2 p1 = line[0];
    Vector2 p2 = line[Mathf.Min(1, line.Length-1)];
    Vector2 p3 = line[Mathf.Min(2, line.Length-1)];
    
    int i = 0;
    float t = 1;
    for (int j=0; j<line.Length; j++) {
      if (j+2 < line.Length){
        p3 = line[j + 2];
      }
      int limit = i + subdivs;
      
      // Unlike the position version, sampling starts at t = 0 so the first sample of each segment
      // is the derivative at its start point.
      t = 0;
      while(i < limit){
        spline[i++] = CatmullRomDerivative(p0, p1, p2, p3, t);
        t += inc;
      }
      p0 = p1;
      p1 = p2;
      p2 = p3;
    }
    // The last slot takes the loop's final t and the last shifted points.
    spline[i++] = CatmullRomDerivative(p0, p1, p2, p3, t);
    
    return spline;
  }
  
  public static float SmoothStep(float t) {
    // Cubic easing with zero slope at both t = 0 and t = 1; value 0.5 at t = 0.5.
    return t*t*(3-2*t);
  }
  
  public static float SmoothStepIn(float t) {
    // Zero slope only at t = 0 and reaches 1 at t = 1 with slope 1.5, so it eases in but not out.
    return (t*t*(3-t))*0.5f;
  }
}
