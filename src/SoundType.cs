/*
 * Internal enum with one member, whose value 0 is also any field's default.
 */
using UnityEngine;

enum SoundType 
{
	S16N
}
