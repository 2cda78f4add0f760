/*
 * Holds a public integer id and a used flag, with no behaviour of its own.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
	public int id;

	public bool used;
}
