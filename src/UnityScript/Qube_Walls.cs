using System;

[System.Serializable]
public class Qube_Walls : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject[,] Walls;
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
		World = ((World_Status)GetComponent(typeof(World_Status)));
	}
	public virtual void Initialize()
	{
		int xSize = World.X_Size;
		int z_Size = World.Z_Size;
		QubeWallsBreakCount = 0;
		int z;
		int x;
		int hiddenY = (-500);
		UnityEngine.Vector3 coverPosition = World.QubeWallCover.position;
		coverPosition.y = hiddenY;
		World.QubeWallCover.position = coverPosition;
		World.QubeWallCover.renderer.material.SetTextureScale("_MainTex", new UnityEngine.Vector2(xSize, 1));
		float coverScaleX = 0.5f * xSize;
		UnityEngine.Vector3 coverScale = World.QubeWallCover.localScale;
		coverScale.x = coverScaleX;
		World.QubeWallCover.localScale = coverScale;
		Walls = new UnityEngine.GameObject[_root.ZSize_MAX, xSize];
		{
			for (z = 0; z < z_Size; z = (z + 1))
			{
				if (((z == 0) || (z == (z_Size - 1))))
				{
					x = 0;
					while (x < xSize)
					{
						Walls[z, x] = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(World.pr_Qube_Wall, _root.CellToPos(x, 90, z), UnityEngine.Quaternion.identity));
						x = (x + 1);
					}
				}
				else
				{
					Walls[z, 0] = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(World.pr_Qube_Wall, _root.CellToPos(0, 90, z), UnityEngine.Quaternion.identity));
					Walls[z, (xSize - 1)] = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(World.pr_Qube_Wall, _root.CellToPos((xSize - 1), 90, z), UnityEngine.Quaternion.identity));
				}
			}
		}
		BreakingRow = -1;
		AddingRow = -1;
	}
	public virtual void BreakOneRow()
	{
		QubeWallsBreakCount = (QubeWallsBreakCount + 1);
	}
	public virtual System.Collections.IEnumerator WallUpdate()
	{
		int xSize;
		int x;
		if (BreakingRow == -1)
		{
			if (QubeWallsBreakCount > 0)
			{
				QubeWallsBreakCount = (QubeWallsBreakCount - 1);
				World.Z_Size = (World.Z_Size - 1);
				BreakingRow = World.Z_Size;
				BreakingCount = BreakingSpeed;
				BreakingSE = false;
				xSize = (World.X_Size - 1);
				int backRow = (World.Z_Size - 1);
				x = 1;
				while (x < xSize)
				{
					Walls[backRow, x] = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(World.pr_Qube_Wall, _root.CellToPos(x, 90, backRow), UnityEngine.Quaternion.identity));
					x = (x + 1);
				}
				World.QubeWallCover.position = new UnityEngine.Vector3(_root.PosX, 150.03f, (-2.5f + _root.PosZ - (BreakingRow * 5)));
				World.SetFloorTransform();
				BreakingDY = BreakingDY_Default;
				World.Panels.DeleteAbovePanels(BreakingRow);
				yield return new UnityEngine.WaitForSeconds(2);
				World.CheckAboveQubes(BreakingRow);
			}
		}
		else
		{
			xSize = World.X_Size;
			BreakingCount -= UnityEngine.Time.deltaTime;
			
			if (!(BreakingCount >= 1.5f))
			{
				if (BreakingSE == false)
				{
					BreakingSE = true;
					World.Sound.PlaySE(8);
				}
				BreakingDY *= 1.05f;
				float coverY = World.QubeWallCover.position.y - BreakingDY * UnityEngine.Time.deltaTime;
				UnityEngine.Vector3 coverPosition = World.QubeWallCover.position;
				coverPosition.y = coverY;
				World.QubeWallCover.position = coverPosition;
				{
					for (x = 0; x < xSize; x = (x + 1))
					{
						if (Walls[BreakingRow, x] != null)
						{
							float wallY = Walls[BreakingRow, x].transform.position.y - BreakingDY * UnityEngine.Time.deltaTime;
							UnityEngine.Vector3 wallPosition = Walls[BreakingRow, x].transform.position;
							wallPosition.y = wallY;
							Walls[BreakingRow, x].transform.position = wallPosition;
						}
					}
				}
			}

			if (!(BreakingCount > 0))
			{
				{
					for (x = 0; x < xSize; x = (x + 1))
					{
						if (Walls[BreakingRow, x] != null)
						{
							UnityEngine.Object.Destroy(Walls[BreakingRow, x]);
						}
					}
				}
				int hiddenY = (-500);
				UnityEngine.Vector3 hiddenPosition = World.QubeWallCover.position;
				hiddenPosition.y = hiddenY;
				World.QubeWallCover.position = hiddenPosition;
				BreakingRow = -1;
				World.SetNewPosMaxZ();
			}
		}

		if (AddingRow != -1)
		{
			World.BoostMode = true;
			{
				for (x = 0; x < World.X_Size; x = (x + 1))
				{
					float wallZ = Walls[AddingRow, x].transform.position.z + 50 / AddingSpeed * UnityEngine.Time.deltaTime;
					UnityEngine.Vector3 addingPosition = Walls[AddingRow, x].transform.position;
					addingPosition.z = wallZ;
					Walls[AddingRow, x].transform.position = addingPosition;
				}
				float coverZ = World.QubeWallCover.position.z + 50 / AddingSpeed * UnityEngine.Time.deltaTime;
				UnityEngine.Vector3 addingCoverPosition = World.QubeWallCover.position;
				addingCoverPosition.z = coverZ;
				World.QubeWallCover.position = addingCoverPosition;
			}
		}
	}
	public virtual System.Collections.IEnumerator AddOneRow()
	{
		if (AddingRow == -1)
		{
			AddingRow = World.Z_Size;
			if (AddingRow >= _root.ZSize_MAX)
			{
				AddingRow = -1;
				yield break;
			}
			int x = 0;
			while (x < World.X_Size)
			{
				Walls[AddingRow, x] = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(World.pr_Qube_Wall, _root.CellToPos(x, 90, (AddingRow + 10)), UnityEngine.Quaternion.identity));
				x = (x + 1);
			}
			World.QubeWallCover.position = new UnityEngine.Vector3(_root.PosX, 150.03f, (-2.5f + _root.PosZ - ((AddingRow + 10) * 5)));
			AddingCount = AddingSpeed;
			World.Sound.PlaySE(9);
			yield return new UnityEngine.WaitForSeconds(AddingSpeed);
			World.Sound.PlaySE(7);
			for (x = 0; x < World.X_Size; x = (x + 1))
			{
				Walls[AddingRow, x].transform.position = _root.CellToPos(x, 90, AddingRow);
			}
			x = 1;
			while (x < (World.X_Size - 1))
			{
				UnityEngine.Object.Destroy(Walls[(AddingRow - 1), x]);
				x = (x + 1);
			}
			int hiddenY = (-500);
			UnityEngine.Vector3 coverPosition = World.QubeWallCover.position;
			coverPosition.y = hiddenY;
			World.QubeWallCover.position = coverPosition;
			World.Z_Size = (World.Z_Size + 1);
			World.SetFloorTransform();
			AddingRow = -1;
			World.SetNewPosMaxZ();
		}
	}
	public virtual void DeleteOneImmediately()
	{
		if (BreakingRow != -1)
		{
			int x;
			for (x = 0; x < World.X_Size; x = (x + 1))
			{
				if (Walls[BreakingRow, x] != null)
				{
					UnityEngine.Object.Destroy(Walls[BreakingRow, x]);
				}
			}

			int hiddenY = (-500);
			UnityEngine.Vector3 coverPosition = World.QubeWallCover.position;
			coverPosition.y = hiddenY;
			World.QubeWallCover.position = coverPosition;
			BreakingRow = -1;
			World.SetNewPosMaxZ();
		}
	}
	public virtual void Main()
	{
	}
}
