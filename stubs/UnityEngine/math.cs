// Stand-in for the engine (UnityEngine): its math types, with the members that the game's scripts
// and the stand-in itself call.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y ) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }

		/// <summary>
		/// Any index but 0 or 1 gives z here, unlike Unity, which throws for an index outside 0 to
		/// 2.
		/// </summary>
		public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
		public float magnitude { get { return (float)Math.Sqrt( x * x + y * y + z * z ); } }
		/// <summary>
		/// A zero vector gives NaN components here, unlike Unity, which returns the zero vector for
		/// a very short one.
		/// </summary>
		public Vector3 normalized { get { return this * ( 1f / magnitude ); } }

		public static Vector3 Scale( Vector3 a, Vector3 b ) { return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z ); }
		public static float Dot( Vector3 a, Vector3 b ) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross( Vector3 a, Vector3 b ) { return new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x ); }

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator *( Vector3 a, float k ) { return new Vector3( a.x * k, a.y * k, a.z * k ); }

		/// <summary>
		/// Prints up to two decimals with zeros dropped, as (1, 0, 3), unlike Unity, which prints
		/// fixed decimals.
		/// </summary>
		public override string ToString() { return string.Format( "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z ); }
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion( 0, 0, 0, 1 ); } }

		// the engine's order: z first, then x, then y
		public static Quaternion Euler( float ex, float ey, float ez )
		{
			return axis( 0, 1, 0, ey ) * axis( 1, 0, 0, ex ) * axis( 0, 0, 1, ez );
		}

		static Quaternion axis( float ax, float ay, float az, float degrees )
		{
			double h = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin( h );
			return new Quaternion( ax * s, ay * s, az * s, (float)Math.Cos( h ) );
		}

		public Vector3 eulerAngles
		{
			get
			{
				double sx = -2 * ( y * z - w * x );
				double ex = Math.Asin( Math.Max( -1, Math.Min( 1, sx ) ) );
				double ey = Math.Atan2( 2 * ( x * z + w * y ), 1 - 2 * ( x * x + y * y ) );
				double ez = Math.Atan2( 2 * ( x * y + w * z ), 1 - 2 * ( x * x + z * z ) );
				return new Vector3( degrees( ex ), degrees( ey ), degrees( ez ) );
			}
		}

		static float degrees( double radians )
		{
			double d = radians * 180.0 / Math.PI;
			return (float)( d < 0 ? d + 360 : d );
		}

		public static Quaternion Inverse( Quaternion q ) { return new Quaternion( -q.x, -q.y, -q.z, q.w ); }

		public static Quaternion operator *( Quaternion a, Quaternion b )
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		}

		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			Vector3 u = new Vector3( q.x, q.y, q.z );
			Vector3 t = Vector3.Cross( u, v ) * 2;
			return v + t * q.w + Vector3.Cross( u, t );
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray( Vector3 origin, Vector3 direction ) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint( float distance ) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
	}

	public static class Mathf
	{
		public static float Floor( float f ) { return (float)Math.Floor( f ); }
		public static int FloorToInt( float f ) { return (int)Math.Floor( f ); }
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static float Sin( float f ) { return (float)Math.Sin( f ); }
		public static int Clamp( int v, int min, int max ) { return v < min ? min : v > max ? max : v; }

		// a critically damped spring towards target over about smooth_time seconds, at most max_speed
		public static float SmoothDamp( float current, float target, ref float velocity, float smooth_time, float max_speed )
		{
			float dt = Time.deltaTime;
			smooth_time = Math.Max( 0.0001f, smooth_time );
			float omega = 2f / smooth_time;
			float k = omega * dt;
			float decay = 1f / ( 1f + k + 0.48f * k * k + 0.235f * k * k * k );
			float max_change = max_speed * smooth_time;
			float change = Math.Max( -max_change, Math.Min( max_change, current - target ) );
			float goal = current - change;
			float temp = ( velocity + omega * change ) * dt;
			velocity = ( velocity - omega * temp ) * decay;
			float output = goal + ( change + temp ) * decay;
			if( ( target - current > 0f ) == ( output > target ) )
			{
				output = target;
				velocity = 0f;
			}
			return output;
		}
	}
}
