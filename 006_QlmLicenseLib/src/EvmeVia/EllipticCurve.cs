using System;
using System.Numerics;

namespace EvmeVia;

/// <summary>
/// Elliptic curve definition over finite field y^2 = x^3 + Ax + B.
/// </summary>
public class EllipticCurve {
  /// <summary>
  /// Initializes an instance of the EllipticCurve class.
  /// </summary>
  /// <param name="prime">Field prime number.</param>
  /// <param name="a">"A" value of the curve.</param>
  /// <param name="b">"B" value of the curve.</param>
  public EllipticCurve(BigInteger prime, BigInteger a, BigInteger b)
  {
    this.Prime = prime;
    this.CoefficientA = FiniteFieldMath.TrueMod(a, prime);
    this.CoefficientB = FiniteFieldMath.TrueMod(b, prime);
  }

  /// <summary>
  /// Gets the finite field prime number.
  /// </summary>
  public BigInteger Prime {
    get;
  }
  /// <summary>
  /// Gets the "A" value of the curve.
  /// </summary>
  public BigInteger CoefficientA {
    get;
  }
  /// <summary>
  /// Gets the "B" value of the curve.
  /// </summary>
  public BigInteger CoefficientB {
    get;
  }

  /// <summary>Represents a point at infinity.</summary>
  public static readonly EllipticCurvePoint TrivialPoint = new EllipticCurvePoint(0, 1);

  /// <summary>
  /// Determines whether the point is on the curve.
  /// </summary>
  /// <param name="value">Point to check.</param>
  /// <returns>
  /// True if the point is on the curve; otherwise false.
  /// </returns>
  public bool CheckIsOnCurve(EllipticCurvePoint value)
  {
    BigInteger xCubed = BigInteger.Pow(value.X, 3);
    BigInteger remainder = (BigInteger.Pow(value.Y, 2) - xCubed) - (this.CoefficientA * value.X) - this.CoefficientB;
    return FiniteFieldMath.TrueMod(remainder, this.Prime) == 0;
  }
  /// <summary>
  /// Performs point addition.
  /// </summary>
  /// <param name="point1">First point.</param>
  /// <param name="point2">Second point.</param>
  /// <returns>
  /// Sum of point1 and point2.
  /// </returns>
  public EllipticCurvePoint Add(EllipticCurvePoint point1, EllipticCurvePoint point2)
  {
    if (point1 == TrivialPoint) {
      return point2;
    }

    if (point2 == TrivialPoint) {
      return point1;
    }

    BigInteger slope;
    if (point1 == point2) {
      if (point1.Y == 0) {
        return TrivialPoint;
      } else {
        slope = (3 * BigInteger.Pow(point1.X, 2) + this.CoefficientA)
          * FiniteFieldMath.ModularMultiplicativeInverse(
            2 * point1.Y,
            this.Prime);
      }
    } else {

      if (point1.X == point2.X) {
        return TrivialPoint;
      } else {
        slope = (point2.Y - point1.Y)
          * FiniteFieldMath.ModularMultiplicativeInverse(
            point2.X - point1.X,
            this.Prime);
      }
    }

    var x = BigInteger.Pow(slope, 2) - point1.X - point2.X;
    var y = (slope * (point1.X - x)) - point1.Y;
    return new EllipticCurvePoint(x, y, this.Prime);
  }

  /// <summary>
  /// Multiplies the base point.
  /// </summary>
  /// <param name="basePoint">Value to multiply.</param>
  /// <param name="magnitude">Value to multiply.</param>
  /// <returns>
  /// Product of basePoint and magnitude.
  /// </returns>
  public EllipticCurvePoint ScalarMultiply(EllipticCurvePoint basePoint, BigInteger magnitude)
  {
    if (magnitude.Sign < 0) {
      throw new ArgumentOutOfRangeException("magnitude", magnitude,
        "Value must be non-negative.");
    }

    if (magnitude.IsZero) {
      return TrivialPoint;
    }
    
    EllipticCurvePoint result = ScalarMultiply(basePoint, magnitude / 2);
    result = Add(result, result);

    if (!magnitude.IsEven) {
      result = Add(result, basePoint);
    } else {
      // The addition is also done for even values; its result is discarded.
      Add(result, basePoint);
    }
    return result;
  }
}
