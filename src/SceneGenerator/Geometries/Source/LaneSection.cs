/*
 * Builds the strip geometry of one road lane section and the side slopes of the whole road.
 * GenerateLanes is called section by section with the previous section. It first walks the shared
 * static ReferenceLine to build a transition stretch that blends the previous lane boundaries into
 * the current ones. It then offsets the rest of the reference line by each lane boundary. Edge
 * strips from every section pile up in the static LPlots, RPlots, L1Plots and R1Plots lists, which
 * GenerateBatterPlots joins into slope strips before the Add* methods turn neighbouring strips
 * into quads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using torneTec.MotionDesk.RoadGeometryGenerator.Xml;
using RoadGeometry.Xml;
using SceneGenerator.Math;
using Vec3 = SceneGenerator.Math.Vec3;

namespace SceneGenerator.Geometries.Source
{
	public class LaneSection
	{
		/// <summary>
		/// Edge strips appended by every section's GenerateLanes and CreateTransitionPlots. RPlots
		/// gets lane 0's strip and LPlots the last lane's. R1Plots and L1Plots get a strip one unit
		/// lower or higher in offset. GenerateBatterPlots expects the four lists to line up entry
		/// by entry.
		/// </summary>
		public static List<Plot> LPlots = new List<Plot>();
		public static List<Plot> RPlots = new List<Plot>();
		public static List<Plot> L1Plots = new List<Plot>();
		public static List<Plot> R1Plots = new List<Plot>();
		/// <summary>
		/// Filled by GenerateBatterPlots in the order outer right, right edge, left edge, outer
		/// left; AddBatterVertices_Normal_TextureCoord_Color pairs entry 0 with 1 and 2 with 3.
		/// </summary>
		public static List<Plot> BatterPlots = new List<Plot>();
		/// <summary>
		/// Polyline that all sections walk along; the int index passed through GenerateLanes is a
		/// position in this list.
		/// </summary>
		static public List<Vec3> ReferenceLine = new List<Vec3>();
		/// <summary>
		/// Start direction of the first section, and the fallback of GetEndDirection when no strip
		/// has two points.
		/// </summary>
		static public double InitialHeading = 0.0;
		public struct Lane
		{
			public LaneMark mark;

			/// <summary>
			/// Lateral offset of this lane's boundary from the reference line rather than a
			/// per-lane width: GenerateLanes offsets the reference line by it directly and compares
			/// it with the previous lane's value.
			/// </summary>
			public double width;

			public string texture;

			public int laneindex;
			public struct LaneMark
			{
				public double width;

				public double length;

				public double gap;

				public bool exclusive;
				/// <summary>
				/// Plots receive these swapped and shifted as textX = textIndxY - 1 and textY = 4 -
				/// textIndxX, falling back to 10,10 if either is negative.
				/// </summary>
				public int textIndxX;
				public int textIndxY;

				public bool isDoubleLine;

				/// <summary>
				/// Any positive value flips the sign of the marking's texture offset around 0.5.
				/// </summary>
				public int textRotation;

				public int color;
			}
		};


		public List<Lane> Lanes = new List<Lane>();

		/// <summary>
		/// Lane data from which CreateTransitionPlots takes marking atlas, length, width and colour
		/// when the lane count shrinks or stays the same.
		/// </summary>
		public List<Lane> PrevLanes = new List<Lane>();

		/// <summary>
		/// Lane identifiers matched against the previous section's list by MergeIndices to pair
		/// lanes across a transition.
		/// </summary>
		public List<int> ListLaneIndex = new List<int>();

		private LaneSection m_PreviousLaneSection = null;

		/// <summary>
		/// Station where this section starts: the previous section's S plus its Length, left at 0
		/// for the first section.
		/// </summary>
		private double S;

		public List<Plot> Plots = new List<Plot>();

		public List<Plot> TransitionPlots = new List<Plot>();

		/// <summary>
		/// Halved to Length / 2 when it reaches Length, and raised to 2 when between 0 and 2; the
		/// main strips cover Length minus this.
		/// </summary>
		public double TransitionLength = 50.0d;

		private double m_fStartAngle = 0.0;
		public double Length = 150.0d;

		public double lanesectionoffset = 0;
		public double LaneSectionWidth = 0.0;

		private Vec3 m_v3StartPoint = new Vec3();
		/// <summary>
		/// A zero mark length becomes 1.0. Only laneindex, width and the marking's atlas indices,
		/// length and width are set; everything else keeps its default.
		/// </summary>
		public void AddLane(double width, int Tx,int Ty, double length=1.0, double lwidth=0.0, int laneindex=0)
		{
			if(length==0)
			{
				length=1.0;
			}
			Lane tmpLane = new Lane();
			tmpLane.width = width;
			tmpLane.laneindex=laneindex;
			tmpLane.mark.textIndxX= Tx;
			tmpLane.mark.textIndxY= Ty;
			tmpLane.mark.length=length;
			tmpLane.mark.width=lwidth;
			Lanes.Add(tmpLane);
		}
		/// <summary>
		/// Unpacks packed vectors. textindex holds atlas X, atlas Y and the mark width. textlength
		/// holds the mark length (0 means 1.0), a double-line flag (any nonzero y) and the
		/// rotation. Only the x of lineColorValue is used, as the colour.
		/// </summary>
		public void AddLane(double width, osg.Vec3f textindex, osg.Vec3f textlength, osg.Vec3f lineColorValue)
		{
			double length = 1.0f;
			if(textlength.x()!=0 )
			{
				length= textlength.x();
			}

			Lane tmpLane = new Lane();
			tmpLane.width = width;
			tmpLane.mark.textRotation=(int)textlength.z();
			tmpLane.mark.textIndxX= (int)textindex.x();
			tmpLane.mark.textIndxY= (int)textindex.y();

			tmpLane.mark.length=length;
			tmpLane.mark.width=textindex.z();
			tmpLane.mark.isDoubleLine = false;
			if(textlength.y()!=0)
			{
					tmpLane.mark.isDoubleLine = true;
			}

			tmpLane.mark.color=(int)lineColorValue.x();
			Lanes.Add(tmpLane);
		}

		/// <summary>
		/// Direction of the last segment of the first strip, used as the next section's start
		/// angle. With no strips it returns InitialHeading; a strip with fewer than two points
		/// defers to the predecessor, down to InitialHeading.
		/// </summary>
		private double GetEndDirection()
		{
			if (Plots.Count == 0)
				return InitialHeading;

			if (Plots[0].points.Count < 2)
			{
				if (m_PreviousLaneSection == null)
					return InitialHeading;

				return m_PreviousLaneSection.GetEndDirection();
			}
			else
			{
				Vec3 hlp0 = Plots[0].points[Plots[0].points.Count - 2];
				Vec3 hlp1 = Plots[0].points[Plots[0].points.Count - 1];

				return hlp0.GetAngle(hlp1);
			}
		}

		/// <summary>
		/// Pairs lane positions of the previous section (indx1) with the current one (indx2) when
		/// both have the same lane count. Both lists start with (0,0),(1,1) and end with one more
		/// step of both. A shared identifier steps both sides; an identifier only in LS_1 steps
		/// indx1 alone, so that lane merges into the current one. Example: LS_1 [1,2,3] with LS_2
		/// [1,3] gives (0,0),(1,1),(2,2),(3,2),(4,3),(5,4).
		/// </summary>
		private void MergeIndices(ref List<int> LS_1, ref List<int> LS_2, ref List<int> indx1, ref List<int> indx2)
		{

			int ds1=0;
			int ds2=0;

			indx1.Add(ds1);
			indx2.Add(ds2);
			ds1++;
			ds2++;
			indx1.Add(ds1);
			indx2.Add(ds2);

			int i=0;
			int j=0;

			while(i<LS_1.Count)
			{
				if(LS_1[0]>LS_2[0])
				{
					break;
				}

				if(LS_1[i]!=LS_2[j])
				{
					ds1++;
					// Stepping j back keeps the same LS_2 entry for the next LS_1 identifier after
					// the j++ below.
					j--;
					indx1.Add(ds1);
					indx2.Add(ds2);
				}
				else
				{
					ds1++;
					ds2++;
					indx1.Add(ds1);
					indx2.Add(ds2);
				}
				// After the last LS_1 identifier, LS_2 entries following its match are appended,
				// stepping indx2 alone.
				if(i==LS_1.Count-1)
				{
					int tempIndx=LS_2.IndexOf(LS_1[i]);
					for(int k=tempIndx+1;k<LS_2.Count;k++)
					{
						ds2++;
						indx1.Add(ds1);
						indx2.Add(ds2);
					}
				}
				i++;
				j++;
			}
			// When LS_2 starts with a lower identifier, the first loop exits at once and LS_2 is
			// walked instead, stepping indx2 alone for identifiers missing from LS_1.
			if(LS_1[0]>LS_2[0])
			{
				int m=0;
				for(int i1=0;i1<LS_2.Count;i1++)
				{
					if(LS_1[m]!=LS_2[i1])
					{
						ds2++;
						m--;
						indx1.Add(ds1);
						indx2.Add(ds2);
					}
					else
					{
						ds1++;
						ds2++;
						indx1.Add(ds1);
						indx2.Add(ds2);
					}
					if(i1==LS_2.Count-1)
					{
						int tempIndx=LS_1.IndexOf(LS_2[i1]);
						for(int k=tempIndx+1;k<LS_1.Count;k++)
						{
							ds1++;
							indx1.Add(ds1);
							indx2.Add(ds2);
						}
					}
					m++;
				}
			}
			ds1++;
			ds2++;
			indx1.Add(ds1);
			indx2.Add(ds2);
		}

		/// <summary>
		/// Used when lane counts differ. It walks the longer list, stepping indx1 on every
		/// identifier and indx2 only on those also in the shorter list, so indx1 indexes the
		/// section with more lanes. For [1,2,3] against [1,3] the pairs are
		/// (0,0),(1,1),(2,2),(3,2),(4,3),(5,4).
		/// </summary>
		private void MergeIndices(int size1, int size2, ref List<int> LS_1, ref List<int> LS_2, ref List<int> indx1, ref List<int> indx2)
		{

			int ds1=0;
			int ds2=0;

			List<int> largeLS;
			List<int> smallLS;



			if(size1>size2)
			{

				largeLS=new List<int> (LS_1);
				smallLS=new List<int> (LS_2);
			}
			else
			{

				largeLS=new List<int> (LS_2);
				smallLS=new List<int> (LS_1);
			}
			indx1.Add(ds1);
			indx2.Add(ds2);
			ds1++;
			ds2++;
			indx1.Add(ds1);
			indx2.Add(ds2);
			for(int j=0;j<largeLS.Count;j++)
			{
				if(smallLS.Contains(largeLS[j]))
				{
					ds1++;
					ds2++;
					indx1.Add(ds1);
					indx2.Add(ds2);
				}
				else
				{
					ds1++;
					indx1.Add(ds1);
					indx2.Add(ds2);
				}
			}
			ds1++;
			ds2++;
			indx1.Add(ds1);
			indx2.Add(ds2);
		}

		/// <summary>
		/// Builds one transition strip per merged lane pair, blending that pair's boundary offset
		/// from the previous section to the current one along refLine via GenerateTransition. indx1
		/// indexes the section with more lanes (the previous one when counts are equal), so the
		/// width lookups swap roles when lanes are added. Returns the heading of the last refLine
		/// segment, or the start angle if refLine has one point, and sets transEnd to its last
		/// point.
		/// </summary>
		private double CreateTransitionPlots(ref List<Vec3> refLine, ref Vec3 transEnd, ref torneTec.MotionDesk.RoadGeometryGenerator.Math.SlopeManager slopeManager, double S_val)
		{
			int LaneIndexprev = m_PreviousLaneSection.Lanes.Count;
			int LaneIndexnext=Lanes.Count;
			TransitionPlots.Clear();
			List<int> indx1=new List<int>();
			List<int> indx2=new List<int>();
			// Lane counts, not identifier counts, choose which MergeIndices runs and which section
			// indx1 refers to.
			if(LaneIndexprev==LaneIndexnext)
			{
				MergeIndices(ref m_PreviousLaneSection.ListLaneIndex,ref ListLaneIndex,ref indx1,ref indx2);
			}
			else
			{
				MergeIndices(LaneIndexprev,LaneIndexnext,ref m_PreviousLaneSection.ListLaneIndex,ref ListLaneIndex,ref indx1,ref indx2);
			}
			for (int k = 0; k < indx1.Count; k++)
			{
				double hlpWidth = 0.0;
				double hlpWidth2 = 0.0;
				double markWidth = 0.0;
				// Texture offset of the marking around 0.5: 0.02734 for single lines and 0.0703
				// for double lines, with the sign flipped by a positive textRotation.
				double v = 0.02734;
				int flg = 0;
				int bitLane=0;
				Plot LanePlot = new Plot();
				if(LaneIndexprev>=LaneIndexnext)
				{
					hlpWidth = m_PreviousLaneSection.Lanes[indx1[k]].width;
					hlpWidth2 = Lanes[indx2[k]].width;
					// With equal counts, PrevLanes is indexed by the indx2 value for the first
					// half of the pairs and by the indx1 value for the second half.
					if(k<indx1.Count/2)
					{
						bitLane=indx2[k];
					}
					else
					{
						bitLane=indx1[k];
					}
					if(LaneIndexprev>LaneIndexnext)
					{
						// With fewer lanes now, the marking comes from PrevLanes by pair number k,
						// so PrevLanes needs at least indx1.Count entries.
						LanePlot.textX= PrevLanes[k].mark.textIndxY-1;
						LanePlot.textY= 5-PrevLanes[k].mark.textIndxX-1;

						LanePlot.lineLength=(float)PrevLanes[k].mark.length;
						markWidth= PrevLanes[k].mark.width;
						if(PrevLanes[k].mark.isDoubleLine)
						{
							v=0.0703;
						}
						if(PrevLanes[k].mark.textRotation>0)
						{
							v=v*(-1.0);
						}
						LanePlot.linecolor=PrevLanes[k].mark.color;
					}
					else if(LaneIndexprev==LaneIndexnext)
					{
						LanePlot.textX= PrevLanes[bitLane].mark.textIndxY-1;
						LanePlot.textY= 5-PrevLanes[bitLane].mark.textIndxX-1;

						LanePlot.lineLength=(float)PrevLanes[bitLane].mark.length;
						markWidth= PrevLanes[bitLane].mark.width;
						if(PrevLanes[bitLane].mark.isDoubleLine)
						{
							v=0.0703;
						}
						if(PrevLanes[bitLane].mark.textRotation>0)
						{
							v=v*(-1.0);
						}
						LanePlot.linecolor=PrevLanes[bitLane].mark.color;
					}
				}
				else if(LaneIndexprev<LaneIndexnext)
				{
					hlpWidth = m_PreviousLaneSection.Lanes[indx2[k]].width;
					hlpWidth2 = Lanes[indx1[k]].width;
					bitLane=indx1[k];
					// With more lanes now, the marking comes from the current Lanes by pair number
					// k.
					LanePlot.textX= Lanes[k].mark.textIndxY-1;
					LanePlot.textY= 5-Lanes[k].mark.textIndxX-1;
					LanePlot.lineLength=(float)Lanes[k].mark.length;
					markWidth= Lanes[k].mark.width;
					if(Lanes[k].mark.isDoubleLine)
					{
						v=0.0703;
					}
					if(Lanes[k].mark.textRotation>0)
					{
						v=v*(-1.0);
					}
					LanePlot.linecolor=Lanes[k].mark.color;
				}
				if(LanePlot.textX<0 || LanePlot.textY<0)
				{
					LanePlot.textX=10;
					LanePlot.textY=10;
				}

				LanePlot.LSWidth=(float)(LaneSectionWidth);
				LanePlot.SaveS = (k == 0);
				bool bTrans = false;
				if(indx1.Count>=5)
				{
					bTrans = true;
				}
				// A marked boundary is split into two strips at offset minus and plus markWidth /
				// 2, so the marking gets its own quad row between them; textureCoord1 places the
				// two strips at 0.5 - v and 0.5 + v.
				if (markWidth != 0)
					LanePlot.GenerateTransition(m_fStartAngle, TransitionLength, ref refLine, hlpWidth - markWidth / 2, hlpWidth2 - markWidth / 2, S, ref slopeManager, S_val, flg,bTrans);
                else
                {
                    LanePlot.GenerateTransition(m_fStartAngle, TransitionLength, ref refLine, hlpWidth, hlpWidth2, S, ref slopeManager, S_val, flg, bTrans);
                }

				TransitionPlots.Add(LanePlot);
				if (markWidth != 0)
				{
					LanePlot.textureCoord1 = 0.5 - v;
					LanePlot.index = k;
					Plot LanePlot2 = new Plot();
					LanePlot2.textX= LanePlot.textX;
					LanePlot2.textY= LanePlot.textY;
					LanePlot2.lineLength=LanePlot.lineLength;
					LanePlot2.linecolor=LanePlot.linecolor;
					LanePlot2.LSWidth=(float)(LaneSectionWidth);
					LanePlot2.textureCoord1 = 0.5 + v;
					LanePlot2.index = k;
					LanePlot2.GenerateTransition(m_fStartAngle, TransitionLength, ref refLine, hlpWidth + markWidth / 2, hlpWidth2 + markWidth / 2, S, ref slopeManager, S_val, flg,bTrans);
					TransitionPlots.Add(LanePlot2);
				}
				// The first pair is the right road edge: it goes to RPlots with index 50, and a
				// strip at offset - 1 goes to R1Plots. The last pair does the same for the left
				// edge into LPlots, with offset + 1 into L1Plots.
				if(k==0)
				{
					LanePlot.index = 50;
					RPlots.Add(LanePlot);
					if(LaneIndexprev>=LaneIndexnext)
					{
						LanePlot.computeTexCoord(PrevLanes[k].width);
					}
					else
					{
						LanePlot.computeTexCoord(Lanes[k].width);
					}

					Plot LanePlot1 = new Plot();
					LanePlot1.GenerateTransition(m_fStartAngle, TransitionLength, ref refLine, hlpWidth-1, hlpWidth2-1, S, ref slopeManager, S_val,flg,bTrans);

					R1Plots.Add(LanePlot1);
				}
				if(k==indx1.Count-1)
				{
					LanePlot.index = 50;
					LPlots.Add(LanePlot);
					Plot LanePlot1 = new Plot();
					LanePlot1.GenerateTransition(m_fStartAngle, TransitionLength, ref refLine, hlpWidth+1, hlpWidth2+1, S, ref slopeManager, S_val,flg,bTrans);
					L1Plots.Add(LanePlot1);
				}
			}
			double heading = m_fStartAngle;
			transEnd = refLine[refLine.Count - 1].Clone();

			if (refLine.Count > 1)
			{
				Vec3 tmpVec = refLine[refLine.Count - 2];

				heading = tmpVec.GetAngle(transEnd);
			}

			return heading;
		}

		/// <summary>
		/// Samples the first TransitionLength of ReferenceLine from index into a new polyline
		/// starting at m_v3StartPoint, then hands it to CreateTransitionPlots. With no previous
		/// section or a non-positive TransitionLength it builds nothing, leaves heading as passed
		/// and sets transEnd to the start point. Returns the reference-line index reached.
		/// </summary>
		private int CalculateTransitionPlots(int index, ref double heading, ref Vec3 transEnd, ref torneTec.MotionDesk.RoadGeometryGenerator.Math.SlopeManager slopeManager, double S_val)
		{
			TransitionPlots.Clear();
			transEnd = m_v3StartPoint.Clone();
			if (m_PreviousLaneSection == null)
				return index;

			if (TransitionLength <= 0)
				return index;
			// A transition may take at most half the section: Length 40 with TransitionLength 50
			// becomes 20.
			if (TransitionLength >= Length)
				TransitionLength = Length / 2.0;


			Plot refLine = new Plot();
			refLine.Add(m_v3StartPoint.Clone());

			double tlen = 0.0;

			// Step length is TransitionLength / 32, or / 64 below 15, so TransitionLength 50 gives
			// steps of 1.5625 and 10 gives 0.15625.
			if (TransitionLength < 15.0)
				tlen = TransitionLength / 64.0;
			else
				tlen = TransitionLength / 32.0;

			double l = TransitionLength;

			while (l > tlen)
			{
				double hlp0 = tlen;

				// The loop relies on Clamp lowering hlp0 while moving transEnd toward
				// ReferenceLine[index]. When Clamp returns false the walk advances to the next
				// reference point. A point is recorded after every move.
				while (hlp0 > 0f)
				{
					Vec3 tmpVec = ReferenceLine[index];
					if (!transEnd.Clamp(ref tmpVec, ref hlp0))
						index++;

					refLine.Add(transEnd.Clone());

				}

				l -= tlen;
			}

			// The remainder, no longer than one step, is walked the same way, consuming l itself.
			while (l > 0f)
			{
				Vec3 tmpVec = ReferenceLine[index];

				if (!transEnd.Clamp(ref tmpVec, ref l))
					index++;

				refLine.Add(transEnd.Clone());

			}

			refLine.Trim();
			heading = CreateTransitionPlots(ref refLine.points, ref transEnd, ref slopeManager, S_val);
			return index;
		}

		/// <summary>
		/// Joins the per-section edge strips into four continuous strips and builds the side slopes
		/// from them. Each section's last point is dropped except in the final section, so shared
		/// joins appear once. RPlots, L1Plots and R1Plots must have as many entries as LPlots, each
		/// with at least as many points. listBatter supplies, per stretch, a length, a height that
		/// lowers the outer edge and a margin that scales its horizontal reach.
		/// </summary>
		public static void GenerateBatterPlots(ref torneTec.MotionDesk.RoadGeometryGenerator.Math.SlopeManager slopeManager, ref List<XmlRoadLoader.XmlEnvironmentSection> listBatter)
		{
			BatterPlots.Clear();
			Plot LPlot = new Plot();
			Plot RPlot = new Plot();
			Plot LPlot1 = new Plot();
			Plot RPlot1 = new Plot();
			for (int k = 0; k < LPlots.Count; k++)
			{
				for (int j = 0; j < LPlots[k].points.Count - 1; j++)
				{
					LPlot.Points.Add(LPlots[k].points[j]);
					LPlot.textcoord.Add(LPlots[k].textcoord[j]);
					RPlot.Points.Add(RPlots[k].points[j]);
					RPlot.textcoord.Add(RPlots[k].textcoord[j]);
					LPlot1.Points.Add(L1Plots[k].points[j]);
					LPlot1.textcoord.Add(L1Plots[k].textcoord[j]);
					RPlot1.Points.Add(R1Plots[k].points[j]);
					RPlot1.textcoord.Add(R1Plots[k].textcoord[j]);
				}
			}

			int indx1 =LPlots.Count-1;
			int indx= LPlots[indx1].points.Count - 1;
			LPlot.Points.Add(LPlots[indx1].points[indx]);
			LPlot.textcoord.Add(LPlots[indx1].textcoord[indx]);
			RPlot.Points.Add(RPlots[indx1].points[indx]);
			RPlot.textcoord.Add(RPlots[indx1].textcoord[indx]);
			LPlot1.Points.Add(L1Plots[indx1].points[indx]);
			LPlot1.textcoord.Add(L1Plots[indx1].textcoord[indx]);
			RPlot1.Points.Add(R1Plots[indx1].points[indx]);
			RPlot1.textcoord.Add(R1Plots[indx1].textcoord[indx]);
			LPlot.index = 50;
			RPlot.index = 50;
			Plot LPlot2 = new Plot();
			Plot RPlot2 = new Plot();
			// The outer strips start as Clone results of the edge strips at offsets 1.0 and -1.0.
			// The loop below replaces their x and y with the L1 and R1 strips, so only z is kept
			// from the clone.
			LPlot2.Clone(ref LPlot, 1.0,0, 0, ref slopeManager);
			RPlot2.Clone(ref RPlot, -1.0, 0, 0, ref slopeManager);
			LPlot2.index = 51;
			RPlot2.index = 51;
			int batterIndex=0;

			// dis is the left edge strip's first texture coordinate, used as distance along the
			// road; the first point stays at 0.
			double dis = 0.0;
			double batterEnd = listBatter[batterIndex].length - 0.1;


			for (int k = 0; k < LPlot.Points.Count; k++)
			{
				LPlot2.points[k].x = LPlot1.points[k].x;
				RPlot2.points[k].x = RPlot1.points[k].x;
				LPlot2.points[k].y = LPlot1.points[k].y;
				RPlot2.points[k].y = RPlot1.points[k].y;
			}

			for (int k = 0; k < LPlot2.Points.Count; k++)
			{
				if (k > 0)
				{
					dis = LPlot.textcoord[k].x;
				}
				// Moves to the next batter stretch once dis comes within 1 of the running end; the
				// first end is that stretch's length minus 0.1. With lengths 100 and 50, the
				// switch happens at dis 98.9 and the next end is 149.9.
				if (dis >= batterEnd-1&&batterIndex<listBatter.Count-1)
				{
					batterIndex++;
					batterEnd = batterEnd + listBatter[batterIndex].length;
				}

				// A non-negative height lowers the outer edge and clamps it at z 0; a negative
				// height puts it straight at 0.
				if (listBatter[batterIndex].height >= 0)
				{
					LPlot2.points[k].z = LPlot2.points[k].z - listBatter[batterIndex].height;
					RPlot2.points[k].z = RPlot2.points[k].z - listBatter[batterIndex].height;
					if (LPlot2.points[k].z < 0)
					{
						LPlot2.points[k].z = 0;
					}
					if (RPlot2.points[k].z < 0)
					{
						RPlot2.points[k].z = 0;
					}
					// Position is edge + (L1/R1 point - edge) * margin: margin 1 keeps the L1/R1
					// line, 2 reaches twice as far, and 0 collapses onto the edge.
					LPlot2.points[k].x = LPlot.points[k].x + (LPlot2.points[k].x - LPlot.points[k].x) * listBatter[batterIndex].margin;
					RPlot2.points[k].x = RPlot.points[k].x + (RPlot2.points[k].x - RPlot.points[k].x) * listBatter[batterIndex].margin;
					LPlot2.points[k].y = LPlot.points[k].y + (LPlot2.points[k].y - LPlot.points[k].y) * listBatter[batterIndex].margin;
					RPlot2.points[k].y = RPlot.points[k].y + (RPlot2.points[k].y - RPlot.points[k].y) * listBatter[batterIndex].margin;
				}
				else
				{
					LPlot2.points[k].z = 0;
					RPlot2.points[k].z = 0;
					LPlot2.points[k].x = LPlot.points[k].x + (LPlot2.points[k].x - LPlot.points[k].x) * listBatter[batterIndex].margin;
					RPlot2.points[k].x = RPlot.points[k].x + (RPlot2.points[k].x - RPlot.points[k].x) * listBatter[batterIndex].margin;
					LPlot2.points[k].y = LPlot.points[k].y + (LPlot2.points[k].y - LPlot.points[k].y) * listBatter[batterIndex].margin;
					RPlot2.points[k].y = RPlot.points[k].y + (RPlot2.points[k].y - RPlot.points[k].y) * listBatter[batterIndex].margin;
				}
			}
			BatterPlots.Add(RPlot2);
			BatterPlots.Add(RPlot);
			BatterPlots.Add(LPlot);
			BatterPlots.Add(LPlot2);
		}

		/// <summary>
		/// Builds this section's strips after the previous one and returns the ReferenceLine index
		/// reached; start moves to the transition end when main strips are built. It fixes up
		/// Length and TransitionLength, takes S and the start angle from the previous section, and
		/// builds the transition. It then offsets a reference polyline of Length - TransitionLength
		/// by each lane boundary. Example: Length 150 with TransitionLength 50 gives 100 units of
		/// main strips from station S + 50.
		/// </summary>
		public int GenerateLanes(ref LaneSection previous, ref Vec3 start, int index, ref torneTec.MotionDesk.RoadGeometryGenerator.Math.SlopeManager slopeManager, double S_val, torneTec.MotionDesk.RoadGeometryGenerator.Math.BumpsManager m_BumpsManager)
		{
			if (Length <= 0) return index;

			// Lengths under 1.5 are floored, so 1.2 becomes 1 and 0.7 becomes 0; a message reports
			// the change.
			if (Length < 1.50d)
			{
				Length = System.Math.Floor(Length);

                torneTec.MotionDesk.RoadPlugin.Messages.MessageManager.Instance.Submit(new torneTec.Messages.IDS_LANESECTIONLENGTH_ISSUE());

			}
			m_PreviousLaneSection = previous;
			double tmpLength = 0.0;

			// Plot.Tollerance is static, so each call resets it for all plots; it drops to 0.2
			// only when a short transition is raised to 2.
			Plot.Tollerance = 0.5;

			if (m_PreviousLaneSection != null)
            {
                S = m_PreviousLaneSection.S + m_PreviousLaneSection.Length;

                if (TransitionLength > 0 && TransitionLength < 2)
				{
					TransitionLength = 2;
					Plot.Tollerance = 0.2;

                    torneTec.MotionDesk.RoadPlugin.Messages.MessageManager.Instance.Submit(new torneTec.Messages.IDS_TRANSITIONLENGTH_ISSUE());

				}
			}
			if (m_PreviousLaneSection == null)
            {
                m_fStartAngle = LaneSection.InitialHeading;
            }
			else
            {
                // The previous section's strips must already be built, since the angle comes from
                // its first strip's last segment.
                m_fStartAngle = m_PreviousLaneSection.GetEndDirection();
            }
			m_v3StartPoint = start.Clone();
			Vec3 transEnd = new Vec3();
			double heading = m_fStartAngle;

			index = CalculateTransitionPlots(index, ref heading, ref transEnd, ref slopeManager, S_val);

			Plot refLine = new Plot();
			tmpLength = Length - TransitionLength;

			if (tmpLength <= 0d)
			{
				Plots.Clear();
				return index;
			}

			start = transEnd.Clone();

			// refLine is filled from ReferenceLine over tmpLength, starting at start and index;
			// the returned index carries on to the next section.
			index = refLine.Clamp(ref start, heading, tmpLength, ref ReferenceLine, index, S_val);

			for (int k = 0; k < Lanes.Count; k++)
			{
				Plot LanePlot = new Plot();
				LanePlot.textX= Lanes[k].mark.textIndxY-1;
				LanePlot.textY= 5-Lanes[k].mark.textIndxX-1;

				LanePlot.lineLength=(float)Lanes[k].mark.length;

				if(LanePlot.textX<0 || LanePlot.textY<0)
				{
					LanePlot.textX=10;
					LanePlot.textY=10;
				}

				LanePlot.LSWidth=(float)(LaneSectionWidth);

				double hlp_width = Lanes[k].mark.width;
				LanePlot.SaveS = (k == 0);
				// A marked boundary becomes two strips at width minus and plus half the mark
				// width, with the marking between them at textureCoord1 0.5 - markerPos and 0.5 +
				// markerPos.
				if (hlp_width != 0)
				{

					if (k > 0)
					{
						// The inner half of a marking must not cross the previous boundary.
						// Example: boundaries at 3.5 and 3.6 with a 0.4 mark put its inner edge at
						// 3.4, so the mark is reset to 0.2, giving edges 3.5 and 3.7 (0.4 for
						// double lines).
						if (Lanes[k].width - hlp_width / 2 < Lanes[k - 1].width)
						{
                            torneTec.MotionDesk.RoadPlugin.Messages.MessageManager.Instance.Submit(new torneTec.Messages.IDS_LANEMARKWIDTH_ERROR());

                            hlp_width = 0.2;
							if (Lanes[k].mark.isDoubleLine)
							{
								hlp_width = 0.4;
							}
						}

					}
					LanePlot.Clone(ref refLine, Lanes[k].width - hlp_width / 2, heading, S + TransitionLength,ref slopeManager);
				}
				else
                {
                    LanePlot.Clone(ref refLine, Lanes[k].width, heading, S + TransitionLength, ref slopeManager);
                }

				Plots.Add(LanePlot);

				double markerPos = 0.02734;
				if (Lanes[k].mark.isDoubleLine)
				{
					markerPos = 0.0703;
				}
				if(Lanes[k].mark.textRotation>0)
				{
					markerPos = markerPos*(-1.0);
				}
				if (hlp_width != 0)
				{
					LanePlot.textureCoord1 = 0.5 - markerPos;
					LanePlot.index = k;
					LanePlot.linecolor = Lanes[k].mark.color;

					Plot LanePlot2 = new Plot();
					LanePlot2.textX= LanePlot.textX;
					LanePlot2.textY= LanePlot.textY;
					LanePlot2.lineLength=LanePlot.lineLength;
					LanePlot2.LSWidth=(float)(LaneSectionWidth);
					LanePlot2.textureCoord1 = 0.5 + markerPos;
					LanePlot2.index = k;
					LanePlot2.linecolor = Lanes[k].mark.color;

					LanePlot2.Clone(ref refLine, Lanes[k].width + hlp_width / 2, heading, S + TransitionLength, ref slopeManager);
					Plots.Add(LanePlot2);
				}

				// Lane 0 is the right road edge: its strip goes to RPlots with texture coordinates
				// from its boundary offset, plus a strip at offset - 1 into R1Plots. The last lane
				// likewise feeds LPlots and, at + 1, L1Plots.
				if (k == 0)
				{
					LanePlot.index = 50;
					RPlots.Add(LanePlot);
					LanePlot.computeTexCoord(Lanes[k].width);

					Plot LanePlot1 = new Plot();

					LanePlot1.Clone(ref refLine, Lanes[k].width - 1, heading, S + TransitionLength, ref slopeManager);

					R1Plots.Add(LanePlot1);
				}
				if (k == Lanes.Count - 1)
				{
					LanePlot.index = 50;
					LPlots.Add(LanePlot);

					Plot LanePlot1 = new Plot();
					LanePlot1.Clone(ref refLine, Lanes[k].width + 1, heading, S + TransitionLength, ref slopeManager);
					L1Plots.Add(LanePlot1);
				}

			}

			return index;
		}

		/// <summary>
		/// Emits quads between each pair of neighbouring strips, transition strips first, then main
		/// strips. refIndex is advanced up front by the point counts of the first transition strip
		/// and the first main strip. Strip i-1 is read at the same positions as strip i, so it
		/// needs at least as many points.
		/// </summary>
		public void AddVertexData(ref List<Vec3> vertexPool, ref List<Vec3> normalPool, ref List<Vec3> textCoordPool, ref List<Vec3> textCoord1Pool, ref List<Vec3> colorPool, int LOD, ref int refIndex)
		{
			if (TransitionPlots.Count > 0)

				refIndex += TransitionPlots[0].points.Count();

			if (Plots.Count > 0)

				refIndex += Plots[0].points.Count();

			for (int i = 1; i < TransitionPlots.Count; i++)
			{
				int numPoints = TransitionPlots[i].points.Count;

				// LOD 1 uses every point, and each higher LOD doubles the step. With 10 points and
				// LOD 3 (step 4) the segments are 0-4, 4-8 and 8-9; j on the last point gives no
				// quad.
				int step = 1 << (LOD - 1);

				for (int j = 0; j < numPoints; j += step)
				{
					int end = j + step;
					if (end >= numPoints)

						end = numPoints - 1;
					if (j != end)
						TransitionPlots[i - 1].AddQuad(TransitionPlots[i], j, end, i, ref vertexPool, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool,0);
				}
			}

			for (int i = 1; i < Plots.Count; i++)
			{
				int numPoints = Plots[i].points.Count;

				int step = 1 << (LOD - 1);

				for (int j = 0; j < numPoints; j += step)
				{
					int end = j + step;
					if (end >= numPoints)

						end = numPoints - 1;
					if (j != end)
						Plots[i - 1].AddQuad(Plots[i], j, end, i, ref vertexPool, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool,0);
				}
			}
		}

		/// <summary>
		/// Follows the same strip pairing and stepping as AddVertexData but appends only texture
		/// coordinates for the given Level, one set per quad that method emits.
		/// </summary>
		public void AddTextCoordData(ref List<Vec3> TextCoord, ref int refIndex, int Level, int LOD)
		{
			if (TransitionPlots.Count > 0)

				refIndex += TransitionPlots[0].points.Count();

			if (Plots.Count > 0)

				refIndex += Plots[0].points.Count();

			for (int i = 1; i < TransitionPlots.Count; i++)
			{
				int numPoints = TransitionPlots[i].points.Count;

				int step = 1 << (LOD - 1);

				for (int j = 0; j < numPoints; j += step)
				{
					int end = j + step;
					if (end >= numPoints)

						end = numPoints - 1;
					if (j != end)
						TransitionPlots[i - 1].AddQuadTextCoord(TransitionPlots[i], j, end, ref TextCoord, Level);
				}
			}

			for (int i = 1; i < Plots.Count; i++)
			{
				int numPoints = Plots[i].points.Count;

				int step = 1 << (LOD - 1);

				for (int j = 0; j < numPoints; j += step)
				{
					int end = j + step;
					if (end >= numPoints)

						end = numPoints - 1;
					if (j != end)
						Plots[i - 1].AddQuadTextCoord(Plots[i], j, end, ref TextCoord, Level);
				}
			}
		}

		/// <summary>
		/// Needs all four batter strips. Quads join outer right to right edge and left edge to
		/// outer left, stepped by LOD as in AddVertexData.
		/// </summary>
		public static void AddBatterVertices_Normal_TextureCoord_Color(ref List<Vec3> vertexPool, ref List<Vec3> normalPool, ref List<Vec3> textCoordPool, ref List<Vec3> textCoord1Pool, ref List<Vec3> colorPool, int LOD, ref int refIndex)
		{
            if (BatterPlots.Count > 3)
            {
                int numPoints = BatterPlots[0].points.Count;

                int step = 1 << (LOD - 1);

                for (int j = 0; j < numPoints; j += step)
                {
                    int end = j + step;
                    if (end >= numPoints)

                        end = numPoints - 1;
                    if (j != end)
                    {
                        BatterPlots[0].AddQuad(BatterPlots[1], j, end, 0, ref vertexPool, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool, 3);
                        BatterPlots[2].AddQuad(BatterPlots[3], j, end, 1, ref vertexPool, ref normalPool, ref textCoordPool, ref textCoord1Pool, ref colorPool, 3);
                    }
                }
            }
		}

		/// <summary>
		/// Sets lane width, texture and the mark's width, length, gap and exclusive flag; atlas
		/// indices, colour, rotation and laneindex stay 0.
		/// </summary>
		public void AddLane(double laneWidth, double markWidth, double markLength, double markGap, bool exclusive, string texture)
		{
			Lane.LaneMark mark = new Lane.LaneMark();

			mark.exclusive = exclusive;
			mark.gap = markGap;
			mark.length = markLength;
			mark.width = markWidth;

			Lane lane = new Lane();

			lane.width = laneWidth;
			lane.texture = texture;
			lane.mark = mark;


			Lanes.Add(lane);


		}
	}
}
