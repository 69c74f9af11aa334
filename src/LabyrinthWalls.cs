using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Additional information for existing walls
/// </summary>
public class LabyrinthWalls
{
	/// <summary>
	/// All walls start closed; maze generation opens them.
	/// </summary>
	public bool upWall = true;		///< Indicates if there's a wall up from the position
	public bool downWall = true;	///< Indicates if there's a wall down from the position
	public bool leftWall = true;	///< Indicates if there's a wall left from the position
	public bool rightWall = true;	///< Indicates if there's a wall right from the position
	public bool traversed = false;	///< Indicates if the node has already been traversed
	internal bool mark = false;
	/// <summary>
	/// Stays -1 unless set elsewhere; LabyrinthNode shows it as the node's label.
	/// </summary>
	internal int number = -1;
	
	/// <summary>
	/// Returns legal directions that do not have wall
	/// </summary>
	/// <returns>
	/// List of Vector2 directionals
	/// </returns>
	internal List<Vector2> GetLegalDirections()
	{
		// Order of the result is up, down, left, right.
		List<Vector2> directions = new List<Vector2>();
		if (!upWall) directions.Add(Vector3.up);
		if (!downWall) directions.Add(Vector3.down);
		if (!leftWall) directions.Add(Vector3.left);
		if (!rightWall) directions.Add(Vector3.right);
		return directions;
	}
}
