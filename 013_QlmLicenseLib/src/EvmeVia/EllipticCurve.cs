/*
 * Does arithmetic on points of y² = x³ + ax + b modulo a prime. TrivialPoint (0,1) acts as the
 * identity element. Add uses the chord and tangent rules, and ScalarMultiply builds multiples of a
 * point by recursive doubling through Add.
 */
using System;
using System.Numerics;
namespace EvmeVia;
public class EllipticCurve
{
	public static readonly EllipticCurvePoint TrivialPoint = new EllipticCurvePoint(0L, 1L);
	private readonly BigInteger prime;
	private readonly BigInteger coefficientA;
	private readonly BigInteger coefficientB;
	public BigInteger Prime => prime;
	public BigInteger CoefficientA => coefficientA;
	public BigInteger CoefficientB => coefficientB;
	public EllipticCurve(BigInteger prime, BigInteger a, BigInteger b)
	{
		this.prime = prime;
		coefficientA = BigInteger.Remainder(a, prime);
		coefficientB = BigInteger.Remainder(b, prime);
	}
	public bool CheckIsOnCurve(EllipticCurvePoint value)
	{
		BigInteger bigInteger = BigInteger.Pow(value.X, 3);
		// The point is on the curve when y² − x³ − ax − b is divisible by the prime.
		return BigInteger.Remainder(BigInteger.Pow(value.Y, 2) - bigInteger - CoefficientA * value.X - CoefficientB, Prime) == 0;
	}
	public EllipticCurvePoint Add(EllipticCurvePoint point1, EllipticCurvePoint point2)
	{
		if (point1 == TrivialPoint)
		{
			return point2;
		}
		if (point2 == TrivialPoint)
		{
			return point1;
		}
		BigInteger bigInteger;
		if (point1 == point2)
		{
			// A point with y = 0 has a vertical tangent, so doubling it gives the identity.
			if (point1.Y == 0)
			{
				return TrivialPoint;
			}
			// The tangent slope is (3x² + a)/(2y). Division uses the Fermat inverse d^(p−2) mod p,
			// which needs Prime to be prime.
			bigInteger = (3L * BigInteger.Pow(point1.X, 2) + CoefficientA) * BigInteger.ModPow(2L * point1.Y, Prime - 2, Prime);
		}
		else
		{
			// Distinct points with equal x lie on a vertical line, so their sum is the identity.
			if (point1.X == point2.X)
			{
				return TrivialPoint;
			}
			bigInteger = (point2.Y - point1.Y) * BigInteger.ModPow(point2.X - point1.X, Prime - 2, Prime);
		}
		// x₃ = λ² − x₁ − x₂ and y₃ = λ(x₁ − x₃) − y₁.
		BigInteger x = bigInteger * bigInteger - point1.X - point2.X;
		BigInteger y = bigInteger * (point1.X - x) - point1.Y;
		return new EllipticCurvePoint(x, y, Prime);
	}
	public EllipticCurvePoint ScalarMultiply(EllipticCurvePoint basePoint, BigInteger magnitude)
	{
		if (magnitude < 0)
		{
			throw new ArgumentOutOfRangeException("magnitude", magnitude, "Can only multiply natural numbers.");
		}
		if (magnitude == BigInteger.Zero)
		{
			return TrivialPoint;
		}
		// Trace for 5: the chain 5→2→1→0 gives O, then P, then 2P, then 4P+P = 5P. Recursion depth
		// grows with the bit length of magnitude.
		EllipticCurvePoint ellipticCurvePoint = ScalarMultiply(basePoint, magnitude / 2);
		ellipticCurvePoint = Add(ellipticCurvePoint, ellipticCurvePoint);
		if (!magnitude.IsEven)
		{
			ellipticCurvePoint = Add(ellipticCurvePoint, basePoint);
		}
		else
		{
			Add(ellipticCurvePoint, basePoint);
		}
		return ellipticCurvePoint;
	}
}
