using System;

public class MathX
{
	/// <summary>
	/// gamma function is the generalization of the factorial function ( n!) to complex and real numbers.
	/// </summary>
	/// <returns>The gamma.</returns>
	/// <param name="x">The x coordinate.</param>
    public static double gamma( double x)
    {
		// Only positive arguments are accepted; zero or a negative value throws.
		if (x <= 0.0)
		{
			string message = string.Format("Invalid input argument {0}. Argument must be positive.", x);
			throw new ArgumentOutOfRangeException(message);
		}

		// Approximation for small positive values
		if (x < 0.001)
		{
			// Near zero, gamma(x) is about 1/(x(1 + gamma_e x)), where the constant is Euler's.
			return 1.0 / (x * (1.0 + 0.5772156649015329 * x));
		}

		// Rational approximation for the rest of the range below 12
		if (x < 12.0)
		{
			double z = x;
			int n = 0;
			// Arguments below 1 are shifted up by one. Larger ones are reduced into [1,2) by n =
			// floor(z) - 1: x = 4.5 gives n = 3 and z = 1.5.
			bool argumentBelowOne = z < 1.0;
			if (argumentBelowOne)
			{
				z += 1.0;
			}
			else
			{
				n = (int)Math.Floor(z) - 1;
				z -= n;
			}

			double[] p = new double[]
			{
				-1.71618513886549492533811E+0, 2.47656508055759199108314E+1, -3.79804256470945635097577E+2,
				6.29331155312818442661052E+2, 8.66966202790413211295064E+2, -3.14512729688483675254357E+4,
				-3.61444134186911729807069E+4, 6.64561438202405440627855E+4
			};
			double[] q = new double[]
			{
				-3.08402300119738975254353E+1, 3.15350626979604161529144E+2, -1.01515636749021914166146E+3,
				-3.10777167157231109440444E+3, 2.25381184209801510330112E+4, 4.75584627752788110767815E+3,
				-1.34659959864969306392456E+5, -1.15132259675553483497211E+5
			};

			double numerator = 0.0;
			double denominator = 1.0;
			double zMinusOne = z - 1.0;

			// Rational approximation in (z - 1), valid while z lies in [1,2).
			for (int i = 0; i < 8; i++)
			{
				numerator = (numerator + p[i]) * zMinusOne;
				denominator = denominator * zMinusOne + q[i];
			}

			double result = numerator / denominator + 1.0;
			if (argumentBelowOne)
			{
				// Undoes the upward shift using gamma(x) = gamma(x+1)/x; here z - 1 is the
				// original x.
				result /= z - 1.0;
			}
			else
			{
				for (int i = 0; i < n; i++)
				{
					// Applies gamma(z+1) = z*gamma(z) n times, e.g. gamma(4.5) = 1.5 * 2.5 * 3.5 *
					// gamma(1.5).
					result *= z++;
				}
			}

			return result;
		}

		// Past about 171.624 gamma exceeds the largest double.
		if (x > 171.624)
		{
			return Double.PositiveInfinity;
		}

		return Math.Exp(logGamma(x));
	}
	///<description>
	/// The log gamma function is the logarithm of the gamma function.
	///<br></br>
	///<br></br>
	/// It is defined by using the log function on the gamma function
	///</description>
	///<param name="x">The x coordinate.</param>
	public static double logGamma(double x)
	{
		if (x <= 0.0)
		{
			string message = string.Format("Invalid input argument {0}. Argument must be positive.", x);
			throw new ArgumentOutOfRangeException(message);
		}
		// logGamma only calls gamma below 12, and gamma only calls logGamma at 12 or above, so the
		// two never recurse into each other.
		if (x < 12.0)
		{
			return Math.Log(Math.Abs(gamma(x)));
		}

		// Abramowitz and Stegun 6.1.41
		// Asymptotic series should be good to at least 11 or 12 figures
		// For error analysis, see Whittiker and Watson
		// A Course in Modern Analysis (1927), page 252

		double[] c = new double[8]
		{
			1.0 / 12.0, -1.0 / 360.0, 1.0 / 1260.0, -1.0 / 1680.0, 1.0 / 1188.0,
			-691.0 / 360360.0, 1.0 / 156.0, -3617.0 / 122400.0
		};

		// Horner evaluation in 1/x^2: series = (c0 + c1/x^2 + c2/x^4 + ...)/x.
		double z = 1.0 / (x * x);
		double sum = c[7];
		for (int i = 6; i >= 0; i--)
		{
			sum *= z;
			sum += c[i];
		}
		double series = sum / x;

		double halfLogTwoPi = 0.91893853320467274178032973640562;
		// Stirling form: (x - 0.5)ln x - x + 0.5 ln(2 pi) + series.
		return (x - 0.5) * Math.Log(x) - x + halfLogTwoPi + series;
	}
	/// <summary>
	/// The Beta function can be defined by using the gamma function 
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public static double beta(double x, double y)
	{
	  // Both arguments must be positive. Once x + y passes 171.624 the divisor is infinite, so the
	  // result can come out as 0 or NaN.
	  return gamma(x) * gamma(y) / gamma(x + y);
	 }

	/// <summary>
	/// The normal distribution function.  Represents the probability that a variable will be between - and z.
	/// 
	/// <para>
	/// zvalue = (value - mean)/standardDeviation
	/// </para>
	/// <para>
	/// standard deviation is square root of variance
	/// </para>
	/// </summary>
	/// <returns>The gauss.</returns>
	/// <param name="z">The z score. </param>
	public static double Gauss(double z)
	{
		double y;

		// z = 0 falls through to (1 - 0)/2 = 0.5.
		if (z == 0)
			y = 0;
		else
		{
			double x = System.Math.Abs(z) / 2;

			// Beyond |z| = 6 the two-sided area is taken as exactly 1, so the result is exactly 0
			// or 1.
			if (x >= 3)
				y = 1;

			else if (x < 1)
			{
				double w = x * x;

				// Polynomial in x^2 covers |z| < 2.
				y = ((((((((0.000124818987 * w - 0.001075204047) * w + 0.005198775019) * w - 0.019198292004) * w +
						0.059054035642) * w - 0.151968751364) * w + 0.319152932694) * w - 0.5319230073) * w + 0.797884560593) * x * 2.0;
			}
			else
			{
				// Series centred on x = 2 covers 2 <= |z| < 6.
				x -= 2;

				y = (((((((((((((-0.000045255659 * x + 0.00015252929) * x - 0.000019538132) * x - 0.000676904986) * x + 0.001390604284) * x - 0.00079462082) * x - 0.002034254874) * x + 0.006549791214) * x - 0.010557625006) * x + 0.011630447319) * x - 0.009279453341) * x + 0.005353579108) * x - 0.002141268741) * x + 0.000535310849) * x + 0.999936657524;
			}
		}

		// y is the central area for |z|; symmetry turns it into the lower-tail probability.
		if (z > 0)
			return (y + 1) / 2;
		else
			return (1 - y) / 2;
	}
	/// <summary>
	/// Student the specified t, and df =. df is the number of degrees of freedom
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="df">Df.</param>
	public static double Student(double t, double df)
	{
		// Returns a two-tailed probability. Squaring t makes its sign irrelevant: t = 0 gives y =
		// 0, Gauss(0) = 0.5, result 1.
		double a = df;

		t *= t;

		double y, z;

		y = t / a;

		z = y + 1;

		// For tiny y, log(1 + y) is about y, so y is kept as it is.
		if (y > 1.0E-6)
		{
			y = System.Math.Log(z);
		}
		a -= 0.5;
		z = 48 * a * a;
		y = a * y;
		// Turns t into an approximately standard-normal value; 2*Gauss(-y) is then the area in
		// both tails.
		y = (( ((  (-0.4 * y - 3.3) *y - 24.0) *y - 85.5) /  (0.8*y*y + 100.0 + z) + y + 3.0) / z + 1.0) * System.Math.Sqrt(y);


		return 2 * Gauss(-y);
	}

	/// <summary>
	/// Returns absolute value of a number.
	/// </summary>
	/// <returns>The abs.</returns>
	/// <param name="value">Value.</param>
	/// <remarks>
	/// This method should be used when the typical Math.Abs() type won't work
	/// in dynamic situations
	///</remarks> 

	public static double Abs(double value)
	{
		if (value < 0)
			return (value * -1);
		else
			return value;
	}
	/// <summary>
	/// Returns a number multiplied by itself.
	/// </summary>
	/// <returns>The square of the given 'value'.</returns>
	/// <param name="value">Value.</param>
	public static double Square(double value)
	{
		return value * value;
	}

}
