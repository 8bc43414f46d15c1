/*
 * Helpers that fetch a component and add it when it is missing, or that tolerate a null GameObject
 * or EventSystem, plus 2D rotation done as complex-number multiplication.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Extensions
{
	public static T GetOrAddComponent<T>(this Component child) where T : Component
	{
		T result = child.GetComponent<T>();

		if (result == null)
		{
			result = child.gameObject.AddComponent<T>();
		}

		return result;
	}

	public static T GetComponentNullSafe<T>(this GameObject gameObject) where T : Component
	{
		T result = null;

		if (gameObject != null)
		{
			result = gameObject.GetComponent<T>();
		}

		return result;
	}

	public static void SetSelectedGameObjectNullSafe(this EventSystem eventSystem, GameObject selectedGameObject)
	{
		if (eventSystem != null)
		{
			eventSystem.SetSelectedGameObject(selectedGameObject);
		}
	}

	/// <summary>
	/// Treats both vectors as complex numbers: (x1 + y1 i)(x2 + y2 i).
	/// </summary>
	private static Vector2 ComplexMult(this Vector2 aVec, Vector2 aOther)
	{
		return new Vector2(aVec.x * aOther.x - aVec.y * aOther.y, aVec.x * aOther.y + aVec.y * aOther.x);
	}

	public static Vector2 Rotation(float aDegree)
	{
		float rad = aDegree * Mathf.Deg2Rad;
		return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
	}

    /// <summary>
    /// Rotating (2, 0) by 90 multiplies it by about (0, 1), giving about (0, 2); the length is
    /// kept.
    /// </summary>
    public static Vector2 Rotate(this Vector2 aVec, float aDegree)
    {
        return aVec.ComplexMult(Rotation(aDegree));
    }

    /// <summary>
    /// The cast drops z, so the returned Vector3 always has z 0.
    /// </summary>
    public static Vector3 Rotate2D(this Vector3 aVec, float aDegree)
    {
        return ((Vector2)aVec).ComplexMult(Rotation(aDegree));
    }
}
