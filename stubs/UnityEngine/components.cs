// Stand-in for the engine (UnityEngine): the built-in components and assets that the game's scripts
// use. Nothing is drawn or heard: each keeps the state that its callers set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// a plain perspective camera at its transform's position, looking along +z
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		float units_per_pixel( float depth )
		{
			return depth * (float)Math.Tan( fieldOfView * Math.PI / 360.0 ) / ( Screen.height / 2f );
		}

		public Vector3 WorldToScreenPoint( Vector3 p )
		{
			// The transform's rotation is ignored here, unlike Unity, whose camera looks along its
			// transform's forward axis.
			Vector3 d = p - transform.position;
			float k = units_per_pixel( d.z );
			return new Vector3( Screen.width / 2f + d.x / k, Screen.height / 2f + d.y / k, d.z );
		}

		public Vector3 ScreenToWorldPoint( Vector3 s )
		{
			float k = units_per_pixel( s.z );
			return transform.position + new Vector3( ( s.x - Screen.width / 2f ) * k, ( s.y - Screen.height / 2f ) * k, s.z );
		}

		public Ray ScreenPointToRay( Vector3 s )
		{
			return new Ray( transform.position, ScreenToWorldPoint( new Vector3( s.x, s.y, 1f ) ) - transform.position );
		}
	}

	public class BoxCollider : Component
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// the ray against the box in the box's own space, where it is axis aligned
		public bool Raycast( Ray ray, out RaycastHit hit, float max_distance )
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint( ray.origin ) - center;
			Vector3 d = transform.InverseTransformPoint( ray.origin + ray.direction ) - center - o;
			float near = 0f, far = max_distance;
			for( int i = 0; i < 3; i++ )
			{
				float half = size[i] / 2f;
				if( Math.Abs( d[i] ) < 1e-7f )
				{
					if( Math.Abs( o[i] ) > half ) return false;
					continue;
				}
				float t1 = ( -half - o[i] ) / d[i], t2 = ( half - o[i] ) / d[i];
				near = Math.Max( near, Math.Min( t1, t2 ) );
				far = Math.Min( far, Math.Max( t1, t2 ) );
				if( near > far ) return false;
			}
			hit.distance = near;
			hit.point = ray.GetPoint( near );
			return true;
		}
	}

	public class SphereCollider : Component
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		public bool Raycast( Ray ray, out RaycastHit hit, float max_distance )
		{
			hit = new RaycastHit();
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max( Math.Abs( s.x ), Math.Max( Math.Abs( s.y ), Math.Abs( s.z ) ) );
			Vector3 oc = ray.origin - transform.TransformPoint( center );
			float b = Vector3.Dot( oc, ray.direction );
			float disc = b * b - ( Vector3.Dot( oc, oc ) - r * r );
			if( disc < 0f ) return false;
			float t = -b - (float)Math.Sqrt( disc );
			if( t < 0f ) t = -b + (float)Math.Sqrt( disc );
			if( t < 0f || t > max_distance ) return false;
			hit.distance = t;
			hit.point = ray.GetPoint( t );
			return true;
		}
	}

	public class AnimationClip : Object
	{
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		string playing;

		public void AddClip( AnimationClip clip, string name ) { clips[name] = clip; }

		public AnimationClip GetClip( string name )
		{
			AnimationClip clip;
			return clips.TryGetValue( name, out clip ) ? clip : null;
		}

		public bool Play( string name )
		{
			if( !clips.ContainsKey( name ) ) return false;
			playing = name;
			return true;
		}

		/// <summary>
		/// A played clip counts as playing until another is played, unlike Unity, where a clip that
		/// doesn't loop stops at its end.
		/// </summary>
		public bool IsPlaying( string name ) { return playing == name; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool isPlaying;
		// the speaker: every clip played once over the source
		public List<AudioClip> one_shots = new List<AudioClip>();

		/// <summary>
		/// isPlaying stays true until Stop, unlike Unity, where it turns false when a clip that
		/// doesn't loop ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot( AudioClip c ) { one_shots.Add( c ); }
	}

	public class ParticleSystem : Component
	{
		public float startSize;
	}

	public class SkinnedMeshRenderer : Component
	{
		public bool enabled = true;
	}

	public class Texture2D : Object
	{
	}

	public class TextAsset : Object
	{
		public string text;

		public override string ToString() { return text; }
	}
}
