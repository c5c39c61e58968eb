/*
 * Builds the wall objects around the stage floor grid and animates changes to its length. A queued
 * break closes off the row in front and sinks the back row of walls away, while an added row
 * slides in from ten rows out and then replaces the old back wall. Walls is indexed by row and
 * column, and the cover object is parked at y -500 when idle. BreakOneRow only queues a break;
 * WallUpdate starts or advances one each time it runs. BreakingRow and AddingRow are -1 while
 * idle.
 */
using UnityEngine;

[System.Serializable]
public class Qube_Walls : MonoBehaviour
{
	public GameObject[,] Walls;
	public int QubeWallsBreakCount = 0;
	public float BreakingCount = 0;
	public int BreakingRow = 0;
	public float BreakingDY = 0;
	public float BreakingSpeed = 3;
	public float BreakingDY_Default = 30;
	public bool BreakingSE = false;
	public float AddingCount = 0;
	public int AddingRow = 0;
	public float AddingSpeed = 0.8f;
	public World_Status World;
	public virtual void Awake()
	{
		World = (World_Status)GetComponent(typeof(World_Status));
	}
	public virtual void Initialize()
	{
		int xSize = World.X_Size;
		int z_Size = World.Z_Size;
		QubeWallsBreakCount = 0;
		int z;
		int x;
		Vector3 coverPosition = World.QubeWallCover.position;
		coverPosition.y = -500;
		World.QubeWallCover.position = coverPosition;
		World.QubeWallCover.renderer.material.SetTextureScale("_MainTex", new Vector2(xSize, 1));
		Vector3 coverScale = World.QubeWallCover.localScale;
		coverScale.x = 0.5f * xSize;
		World.QubeWallCover.localScale = coverScale;
		// Rows are allocated up to ZSize_MAX so that AddOneRow can grow the floor. Only the first
		// and last rows get a full line of walls; inner rows get walls in the two side columns
		// only.
		Walls = new GameObject[_root.ZSize_MAX, xSize];
		for (z = 0; z < z_Size; z++)
		{
			if (z == 0 || z == z_Size - 1)
			{
				for (x = 0; x < xSize; x++)
				{
					Walls[z, x] = (GameObject)Instantiate(World.pr_Qube_Wall, _root.CellToPos(x, 90, z), Quaternion.identity);
				}
			}
			else
			{
				Walls[z, 0] = (GameObject)Instantiate(World.pr_Qube_Wall, _root.CellToPos(0, 90, z), Quaternion.identity);
				Walls[z, xSize - 1] = (GameObject)Instantiate(World.pr_Qube_Wall, _root.CellToPos(xSize - 1, 90, z), Quaternion.identity);
			}
		}
		BreakingRow = -1;
		AddingRow = -1;
	}
	public virtual void BreakOneRow()
	{
		QubeWallsBreakCount++;
	}
	public virtual System.Collections.IEnumerator WallUpdate()
	{
		int xSize;
		int x;
		if (BreakingRow == -1)
		{
			if (QubeWallsBreakCount > 0)
			{
				QubeWallsBreakCount--;
				World.Z_Size--;
				// Example: Z_Size 24 drops to 23, row 23 becomes the breaking row, and row 22 gets
				// inner walls for columns 1 to X_Size-2, since its side walls already exist.
				BreakingRow = World.Z_Size;
				BreakingCount = BreakingSpeed;
				BreakingSE = false;
				xSize = World.X_Size - 1;
				int backRow = World.Z_Size - 1;
				for (x = 1; x < xSize; x++)
				{
					Walls[backRow, x] = (GameObject)Instantiate(World.pr_Qube_Wall, _root.CellToPos(x, 90, backRow), Quaternion.identity);
				}
				World.QubeWallCover.position = new Vector3(_root.PosX, 150.03f, -2.5f + _root.PosZ - (BreakingRow * 5));
				World.SetFloorTransform();
				BreakingDY = BreakingDY_Default;
				World.Panels.DeleteAbovePanels(BreakingRow);
				// The panels above the breaking row are removed at once, but cubes above it are
				// checked only after a two-second wait.
				yield return new WaitForSeconds(2);
				World.CheckAboveQubes(BreakingRow);
			}
		}
		else
		{
			xSize = World.X_Size;
			BreakingCount -= Time.deltaTime;
			
			// BreakingCount counts down from BreakingSpeed. The row only starts sinking in the
			// last 1.5 seconds, its speed growing 5% per step, and the sound plays once.
			if (BreakingCount < 1.5f)
			{
				if (BreakingSE == false)
				{
					BreakingSE = true;
					World.Sound.PlaySE(8);
				}
				BreakingDY *= 1.05f;
				Vector3 coverPosition = World.QubeWallCover.position;
				coverPosition.y -= BreakingDY * Time.deltaTime;
				World.QubeWallCover.position = coverPosition;
				for (x = 0; x < xSize; x++)
				{
					if (Walls[BreakingRow, x] != null)
					{
						Vector3 wallPosition = Walls[BreakingRow, x].transform.position;
						wallPosition.y -= BreakingDY * Time.deltaTime;
						Walls[BreakingRow, x].transform.position = wallPosition;
					}
				}
			}

			if (BreakingCount <= 0)
			{
				for (x = 0; x < xSize; x++)
				{
					if (Walls[BreakingRow, x] != null)
					{
						Destroy(Walls[BreakingRow, x]);
					}
				}
				Vector3 hiddenPosition = World.QubeWallCover.position;
				hiddenPosition.y = -500;
				World.QubeWallCover.position = hiddenPosition;
				BreakingRow = -1;
				World.SetNewPosMaxZ();
			}
		}

		if (AddingRow != -1)
		{
			World.BoostMode = true;
			for (x = 0; x < World.X_Size; x++)
			{
				Vector3 addingPosition = Walls[AddingRow, x].transform.position;
				// At 50/AddingSpeed per second (62.5 with the default 0.8), the row and cover
				// travel 50 units in the AddingSpeed seconds that AddOneRow waits before snapping
				// them into place.
				addingPosition.z += 50 / AddingSpeed * Time.deltaTime;
				Walls[AddingRow, x].transform.position = addingPosition;
			}
			Vector3 addingCoverPosition = World.QubeWallCover.position;
			addingCoverPosition.z += 50 / AddingSpeed * Time.deltaTime;
			World.QubeWallCover.position = addingCoverPosition;
		}
	}
	public virtual System.Collections.IEnumerator AddOneRow()
	{
		if (AddingRow == -1)
		{
			AddingRow = World.Z_Size;
			// No row is added once the floor reaches ZSize_MAX rows, which is the row capacity of
			// Walls.
			if (AddingRow >= _root.ZSize_MAX)
			{
				AddingRow = -1;
				yield break;
			}
			int x;
			for (x = 0; x < World.X_Size; x++)
			{
				Walls[AddingRow, x] = (GameObject)Instantiate(World.pr_Qube_Wall, _root.CellToPos(x, 90, AddingRow + 10), Quaternion.identity);
			}
			World.QubeWallCover.position = new Vector3(_root.PosX, 150.03f, -2.5f + _root.PosZ - ((AddingRow + 10) * 5));
			AddingCount = AddingSpeed;
			World.Sound.PlaySE(9);
			yield return new WaitForSeconds(AddingSpeed);
			World.Sound.PlaySE(7);
			for (x = 0; x < World.X_Size; x++)
			{
				Walls[AddingRow, x].transform.position = _root.CellToPos(x, 90, AddingRow);
			}
			for (x = 1; x < World.X_Size - 1; x++)
			{
				// The old back row loses its inner walls and keeps only its side walls, so the
				// floor stays open into the new row.
				Destroy(Walls[AddingRow - 1, x]);
			}
			Vector3 coverPosition = World.QubeWallCover.position;
			coverPosition.y = -500;
			World.QubeWallCover.position = coverPosition;
			World.Z_Size++;
			World.SetFloorTransform();
			AddingRow = -1;
			World.SetNewPosMaxZ();
		}
	}
	public virtual void DeleteOneImmediately()
	{
		// Ends a break in progress at once, doing the same cleanup that WallUpdate does when
		// BreakingCount reaches zero.
		if (BreakingRow != -1)
		{
			int x;
			for (x = 0; x < World.X_Size; x++)
			{
				if (Walls[BreakingRow, x] != null)
				{
					Destroy(Walls[BreakingRow, x]);
				}
			}

			Vector3 coverPosition = World.QubeWallCover.position;
			coverPosition.y = -500;
			World.QubeWallCover.position = coverPosition;
			BreakingRow = -1;
			World.SetNewPosMaxZ();
		}
	}
	public virtual void Main()
	{
	}
}
