/*
 * Creates a fixed pool of key controls and lays them out for one of several extender layouts. The
 * constructor makes Count SPKey objects with consecutive ids from start_id, all at the origin.
 * Extender then picks a layout by type, shows the keys that layout uses, hides the rest and gives
 * each key a label string (its index plus 256), two points and, in most layouts, a color and two
 * sizes. Count must be at least the number of keys the chosen layout indexes (8, 16, 18, 20, 38 or
 * 90), or the List indexer throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace AdminAPI.SP
{
	public class SPExKeys
	{
		/// <summary>
		/// Index i holds the key with id start_id + i, which is the same index the layout code
		/// addresses.
		/// </summary>
		internal List<SPKey> m_Keys;
		private int Count;

		/// <summary>
		/// Keys start with placeholder (0, 0) points, and Extender sets their real positions. A
		/// count of zero gives an empty list, so only the default layout can then run without
		/// throwing.
		/// </summary>
		public SPExKeys(SoftphoneButtons prop, Control sp, int count, decimal start_id)
		{
			m_Keys = new List<SPKey>();
			Count = count;
			for (int i = 0; i < Count; i++)
			{
				m_Keys.Add(new SPKey(prop, sp, start_id + i, new Point(0, 0), new Point(0, 0), 16));
			}
		}

		public void Extender(SPExtenderType type)
		{
			this.Extender(type, 0);
		}

		/// <summary>
		/// Only the S18 layout uses offset, adding it to both y values of every key.
		/// </summary>
		public void Extender(SPExtenderType type, int offset)
		{
			switch (type)
			{
				// Keys 1 and 2 sit 20 px apart from y 112. Keys 3 to 16 use a base of 114, so key
				// 3 lands at 154, 22 px below key 2 at 132, which leaves a 2 px gap after the
				// first pair.
				case SPExtenderType.S16:

					//keyständer 1 - 16
					int i;

					//keyständer 1 - 16
					for (i = 0; i < 16; i++)
					{
						m_Keys[i].Visible(true);
						m_Keys[i].PictureBoxSize(30);
					}

					//Alle inaktiv setzen die in der Zeichnung nicht vorkommen
					for (i = 16; i < Count; i++)
					{
						m_Keys[i].Visible(false);
					}

					//Positionen

					//1-2
					for (i = 0; i < 2; i++)
					{
						m_Keys[i].Location(Convert.ToString(i + 256), new Point(22, 112 + i * 20), new Point(130, 112 + i * 20));
					}

					//3-16
					for (i = 2; i < 16; i++)
					{
						m_Keys[i].Location(Convert.ToString(i + 256), new Point(22, 114 + i * 20), new Point(130, 114 + i * 20));
					}
					break;
				// With offset 0, key 0 gets y 106 and 110, and each further key moves down 19 px.
				case SPExtenderType.S18:
					//keyständer 1 - 18
					for (i = 0; i < 18; i++)
					{
						m_Keys[i].Visible(true);
						m_Keys[i].PictureBoxSize(30);
					}

					//Alle inaktiv setzen die in der Zeichnung nicht vorkommen
					for (i = 18; i < Count; i++)
					{
						m_Keys[i].Visible(false);
					}

					//Positionen
					for (i = 0; i < 18; i++)
					{
						m_Keys[i].Location(Convert.ToString(i + 256), new Point(54, offset + 106 + i * 19), new Point(170, offset + 110 + i * 19), Color.White, 110, 16);
					}

					break;

				// Five columns of 18 keys, where key k of column j is m_Keys[k + j * 18]. Each
				// block of six rows sits 2 px lower than the block before it. For example, j = 1
				// and l = 6 give index 24, label "280" and points (145, 186) and (120 + 120, 180).
				// Keys from index 90 up are shown but get no location here.
				case SPExtenderType.S90:

					//alle aktiv setzen
					for (i = 0; i < Count; i++)
					{
						m_Keys[i].Visible(true);
						m_Keys[i].PictureBoxSize(15);
					}

					//Positionen
					int j, k, l, y;

					//Positionen
					for (j = 0; j < 5; j++)
					{
						for (k = 0; k < 6; k++)
						{
							m_Keys[k + j * 18].Location(Convert.ToString(k + 256 + j * 18), new Point(25 + j * 120, 64 + k * 20), new Point(120 + j * 120, 58 + k * 20));
						}
						for (l = 6; l < 12; l++)
						{
							m_Keys[l + j * 18].Location(Convert.ToString(l + 256 + j * 18), new Point(25 + j * 120, 66 + l * 20), new Point(120 + j * 120, 60 + l * 20));
						}
						for (y = 12; y < 18; y++)
						{
							m_Keys[y + j * 18].Location(Convert.ToString(y + 256 + j * 18), new Point(25 + j * 120, 68 + y * 20), new Point(120 + j * 120, 62 + y * 20));
						}
					}
					break;

				// Same 5 x 18 grid, but with 115 px columns and 19 px rows, and the first block of
				// six sits 1 px lower than the other two.
				case SPExtenderType.S90os:

					//alle aktiv setzen
					for (i = 0; i < Count; i++)
					{
						m_Keys[i].Visible(true);
						m_Keys[i].PictureBoxSize(30);
					}

					//Positionen
					for (j = 0; j < 5; j++)
					{
						for (k = 0; k < 6; k++)
						{
							m_Keys[k + j * 18].Location(Convert.ToString(k + 256 + j * 18), new Point(45 + j * 115, 107 + k * 19), new Point(120 + j * 115, 106 + k * 19), Color.White, 70, 17);
						}
						for (l = 6; l < 12; l++)
						{
							m_Keys[l + j * 18].Location(Convert.ToString(l + 256 + j * 18), new Point(45 + j * 115, 106 + l * 19), new Point(120 + j * 115, 105 + l * 19), Color.White, 70, 17);
						}
						for (y = 12; y < 18; y++)
						{
							m_Keys[y + j * 18].Location(Convert.ToString(y + 256 + j * 18), new Point(45 + j * 115, 106 + y * 19), new Point(120 + j * 115, 105 + y * 19), Color.White, 70, 17);
						}
					}

					break;

				// Two columns of 19 keys. In shaded rows the label and picture swap sides and take
				// the gray color. The left column shades even x and the right column shades odd x,
				// and because x starts at 19, the first row of each column is shaded.
				case SPExtenderType.S38:

					//alle aktiv setzen
					for (i = 0; i < 38; i++)
					{
						m_Keys[i].Visible(true);
						m_Keys[i].PictureBoxSize(20);
					}

					//Alle inaktiv setzen die in der Zeichnung nicht vorkommen
					for (i = 38; i < Count; i++)
					{
						m_Keys[i].Visible(false);
					}

					int x;
					Color c;
					int n_x;
					int l_x;
					int offs_y;

					//1-19 linke Spalte
					for (x = 0; x < 19; x++)
					{
						c = Color.White;
						n_x = 69;
						l_x = 141;
						offs_y = 0;

						// Rows 5 to 8 move up 1 px and rows 9 and later move up 2 px. For x = 10,
						// the key is shaded with n_x 77 and l_x 25, and its y values are 186 - 2 +
						// 140 = 324 and 323.
						if (x % 2 == 0)
						{
							c = Color.FromArgb(0xFF, 0xBE, 0xBE, 0xAE);
							n_x = 77;
							l_x = 25;
						}

						if (x > 4)
						{
							offs_y = -1;
						}
						if (x > 8)
						{
							offs_y = -2;
						}
						m_Keys[0 + x].Location(Convert.ToString(x + 256), new Point(n_x, 186 + offs_y + x * 14), new Point(l_x, 183 + x * 14), c, 38, 16);
					}

					//20-38 rechte Spalte
					for (x = 19; x < 38; x++)
					{
						c = Color.White;
						n_x = 236;
						l_x = 308;
						offs_y = 0;

						if (x % 2 == 1)
						{
							c = Color.FromArgb(0xFF, 0xBE, 0xBE, 0xAE);
							n_x = 244;
							l_x = 192;
						}

						if (x - 19 > 4)
						{
							offs_y = -1;
						}
						if (x - 19 > 8)
						{
							offs_y = -2;
						}
						m_Keys[0 + x].Location(Convert.ToString(x + 256), new Point(n_x, 186 + offs_y + (x - 19) * 14), new Point(l_x, 183 + (x - 19) * 14), c, 38, 16);
					}

					break;
				case SPExtenderType.HIP8:
					int off_y;

					//keyständer 1 - 8
					for (i = 0; i < 8; i++)
					{
						m_Keys[i].Visible(true);
						m_Keys[i].PictureBoxSize(30);
					}

					//Alle inaktiv setzen die auf hip ' s nicht vorkommen
					for (i = 8; i < Count; i++)
					{
						m_Keys[i].Visible(false);
					}

					//Positionen
					off_y = 0;
					for (i = 0; i < 8; i++)
					{
						// Rows are 44 px apart, and the labels of keys 5 to 7 are raised 3 px.
						off_y = (i > 4 ? 3 : 0);
						m_Keys[i].Location(Convert.ToString(i + 256), new Point(56, 104 + (i * 44) - off_y), new Point(200, 96 + (i * 44)), SPKeys._hipColor, 115, 26);
					}
					break;
				case SPExtenderType.HIP16:
					//keyständer 1 - 16
					for (i = 0; i < 16; i++)
					{
						m_Keys[i].Visible(true);
						m_Keys[i].PictureBoxSize(30);
					}

					//Alle inaktiv setzen die auf hip ' s nicht vorkommen
					for (i = 16; i < Count; i++)
					{
						m_Keys[i].Visible(false);
					}

					//Positionen
					int offs;
					// off_y2 steps by 2, so the left keys take even rows 0 to 14 and the right
					// keys take odd rows 1 to 15, interleaving 22 px apart. The 3 px raise applies
					// once off_y2 exceeds 8, which is from i = 5 on the left and from i = 12 on
					// the right.
					int off_y2 = 0;
					offs = 0;
					off_y2 = 0;

					//1-8 links
					for (i = 0; i < 8; i++)
					{
						offs = (off_y2 > 8 ? 3 : 0);
						m_Keys[i].Location(Convert.ToString(i + 256), new Point(66, 94 + (off_y2 * 22) - offs), new Point(18, 96 + (off_y2 * 22)), SPKeys._hipColor, 115, 26);
						off_y2 += 2;
					}

					off_y2 = 1;
					//9-16 rechts
					for (i = 8; i < 16; i++)
					{
						offs = (off_y2 > 8 ? 3 : 0);
						// The second point uses off_y2 - 1, so it lines up with the preceding even
						// row. For i = 8 the points are (56, 112) and (200, 96).
						m_Keys[i].Location(Convert.ToString(i + 256), new Point(56, 90 + (off_y2 * 22) - offs), new Point(200, 96 + ((off_y2 - 1) * 22)), SPKeys._hipColor, 115, 26);
						off_y2 += 2;
					}
					break;
				//40 expansion modul
				case SPExtenderType.EXP40:
					//Alle aktiv
					for (i = 0; i < 20; i++)
					{
						m_Keys[i].Visible(true);
						m_Keys[i].PictureBoxSize(50);
					}

					//Alle inaktiv setzen die auf dem expander nicht vorkommen
					for (i = 20; i < Count; i++)
					{
						m_Keys[i].Visible(false);
					}

					//Positionen
					offs = 0;

					//links
					for (i = 0; i < 20; i += 2)
					{
						// Left keys from i = 14 move up 1 px, and right keys from i = 15 move up 2
						// px.
						offs = (i > 12 ? 1 : 0);
						m_Keys[i].Location(Convert.ToString(i + 256), new Point(86, 62 + ((i / 2) * 27) - offs), new Point(27, 64 + ((i / 2) * 27)), Color.FromArgb(0xFF, 0x36, 0x8D, 0xB8), 58, 13);
					}

					//rechts
					for (i = 1; i < 20; i += 2)
					{
						offs = (i > 13 ? 2 : 0);
						m_Keys[i].Location(Convert.ToString(i + 256), new Point(149, 77 + (((i - 1) / 2) * 27) - offs), new Point(238, 78 + (((i - 1) / 2) * 27)), Color.FromArgb(0xFF, 0x36, 0x8D, 0xB8), 58, 13);
					}

					break;

				//46 expansion modul
				case SPExtenderType.UC46:

					//Alle aktiv
					for (i = 0; i < 20; i++)
					{
						m_Keys[i].Visible(true);
						m_Keys[i].PictureBoxSize(50);
					}

					//Alle inaktiv setzen die auf dem expander nicht vorkommen
					for (i = 20; i < Count; i++)
					{
						m_Keys[i].Visible(false);
					}

					//Positionen
					offs = 0;

					//links
					for (i = 0; i < 20; i += 2)
					{
						offs = (i > 12 ? 1 : 0);
						m_Keys[i].Location(Convert.ToString(i + 256), new Point(80, 74 + ((i / 2) * 25) - offs), new Point(18, 77 + ((i / 2) * 25)), Color.FromArgb(0xFF, 0x97, 0x97, 0x97), 65, 15);
					}

					//rechts
					for (i = 1; i < 20; i += 2)
					{
						offs = (i > 13 ? 2 : 0);
						m_Keys[i].Location(Convert.ToString(i + 256), new Point(153, 74 + (((i - 1) / 2) * 25) - offs), new Point(242, 77 + (((i - 1) / 2) * 25)), Color.FromArgb(0xFF, 0x97, 0x97, 0x97), 65, 15);
					}

					break;
				// Unknown types hide every key without moving it.
				default:
					for (int index = 0; index < Count; index++)
					{
						m_Keys[index].Visible(false);
					}
					break;
			}

		}
	}
}
