namespace torneTec.MotionDesk.RoadGeometryGenerator.Xml
{
	using torneTec.MotionDesk.RoadGeometryGenerator.Math;
	using RoadGeometry.Xml;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Windows;
	using System.Xml.Linq;
	using System.Xml.XPath;

	/// <summary>
	/// Class XmlRoadLoader responsible to load the xml file.
	/// </summary>
	public class XmlRoadLoader
	{
		/// <summary>
		/// The Document Object Model(DOM)
		/// </summary>
		private XDocument xdoc = new XDocument();
		/// <summary>
		/// The line interpolation mode.
		/// </summary>
		private int mdSPACELineInterpolation = 1;
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlRoadLoader"/> class.
		/// </summary>
		/// <param name="xmlFilePath">The XML file path.</param>
		public XmlRoadLoader(string xmlFilePath)
		{
			xdoc = XDocument.Load(xmlFilePath);
			if (xdoc != null)
			{
				// Sets mdSPACELineInterpolation before any parse call, because parseLaneSections
				// branches on it. The parameterless constructor skips this and keeps the default
				// mode 1 on an empty document.
				this.GetLineInterpolation();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlRoadLoader"/> class.
		/// </summary>
		public XmlRoadLoader()
		{
		}

		/// <summary>
		/// Check wheather the road is close or not.
		/// </summary>
		/// <returns></returns>
		public bool IsRoadClosed()
		{
			bool isLoopRoad = false;
			IEnumerable<string> roadClosed = from x in this.xdoc.Descendants()
											 where x.Name.LocalName == "RoadClosed"
											 select x.Value;

			// When several RoadClosed elements exist, the last one decides. Convert.ToBoolean
			// accepts only "True" or "False" in any case, and throws a FormatException on other
			// text. With no element, the road counts as open.
			foreach (string str in roadClosed)
			{
				isLoopRoad = Convert.ToBoolean(str);
			}

			return isLoopRoad;
		}

		/// <summary>
		/// Gets the line interpolation.
		/// </summary>
		/// <returns></returns>
		public bool GetLineInterpolation()
		{
			string lineInterpolation = string.Empty;
			IEnumerable<string> queryresult = from x in xdoc.Descendants()
											  where x.Name.LocalName == "LineInterpretation"
											  select x.Value;

			// When several LineInterpretation elements exist, the last one in document order wins.
			foreach (string str in queryresult)
			{
				lineInterpolation = str;
			}

			// A missing or empty LineInterpretation element falls back to mode 1, the same as the
			// "torneTec" value.
			if (string.IsNullOrEmpty(lineInterpolation))
			{
				lineInterpolation = "torneTec";
				this.mdSPACELineInterpolation = 1;
			}
			else
			{
				if (lineInterpolation.Equals("torneTec"))
				{
					this.mdSPACELineInterpolation = 1;
				}
				else
				{
					this.mdSPACELineInterpolation = 2;
				}
			}

			// Always returns true. The result only reports that the mode field was set.
			return true;
		}

		/// <summary>
		/// Adds the slopes.
		/// </summary>
		/// <param name="sm">The sm.</param>
		public void AddSlopes(ref SlopeManager sm)
		{
			List<XElement> ieLateralSlopes = (from x in this.xdoc.Descendants()
											 where x.Name.LocalName == "LateralSlopes"
											 select x.Elements()).SelectMany(x => x).ToList();
			foreach (XElement item in ieLateralSlopes)
			{
				IEnumerable<XElement> ieSlopeAngle = item.Elements();
				double s = 0;
				double height = 0;
				// Angle is read into the value passed as the second argument of sm.Add. A missing
				// S or Angle stays 0.
				for (int i = 0; i < ieSlopeAngle.Count(); i++)
				{
					string BpName = ieSlopeAngle.ElementAt(i).Name.LocalName;
					string value = ieSlopeAngle.ElementAt(i).Value;
					switch (BpName)
					{
						case "S":
							s = Convert.ToDouble(value, CultureInfo.InvariantCulture);
							break;
						case "Angle":
							height = Convert.ToDouble(value, CultureInfo.InvariantCulture);
							break;
					}
				}

				// Add the slopes into the slope manager.
				sm.Add(s, height);
			}
		}

		/// <summary>
		/// Parses the environment section.
		/// </summary>
		/// <returns></returns>
		public List<XmlEnvironmentSection> parseEnvironmentSection()
		{
			List<XElement> ieEnvironmentSections = (from x in this.xdoc.Descendants()
												 where x.Name.LocalName == "EnvironmentSection"
												 select x.Elements()).SelectMany(x => x).ToList();

			List<XmlEnvironmentSection> listEnvironmentSection = new List<XmlEnvironmentSection>();
			foreach (XElement item in ieEnvironmentSections)
			{
				//// parse only those Environmentsections has child element
				if (item.Elements().Count() > 0)
				{
					XmlEnvironmentSection objEnvironmentSection = new XmlEnvironmentSection();
					XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
					// Each parsed section child must carry xsi:type. Without it, .Value on the
					// null attribute throws.
					string type = item.Attribute(xsi + "type").Value;
					objEnvironmentSection.type = type;

					IEnumerable<XElement> ieEnvSecElements = item.Elements();
					for (int i = 0; i < ieEnvSecElements.Count(); i++)
					{
						string BpName = ieEnvSecElements.ElementAt(i).Name.LocalName;
						string value = ieEnvSecElements.ElementAt(i).Value;

						switch (BpName)
						{
							case "Name":
								objEnvironmentSection.name = value;
								break;
							case "Length":
								objEnvironmentSection.length = Convert.ToDouble(value, CultureInfo.InvariantCulture);
								break;
							case "DownToGround":
								// Only the exact lowercase "true" sets the flag. Any other text,
								// including "True", gives false, while an absent element keeps the
								// constructor default of true.
								if (value.Equals("true"))
								{
									objEnvironmentSection.downtoground = true;
								}
								else
								{
									objEnvironmentSection.downtoground = false;
								}

								break;
							case "Height":
								objEnvironmentSection.height = Convert.ToDouble(value, CultureInfo.InvariantCulture);
								break;
							case "Margin":
								objEnvironmentSection.margin = Convert.ToDouble(value, CultureInfo.InvariantCulture);
								break;
						}
					}

					listEnvironmentSection.Add(objEnvironmentSection);
				}
			}

			return listEnvironmentSection;
		}

		/// <summary>
		/// Adds the bumps.
		/// </summary>
		/// <param name="bm">The bm.</param>
		public void AddBumps(ref BumpsManager bm)
		{
			// Every child of Maps is visited. Types other than the three bump kinds, such as
			// TireMap, fall through and are ignored.
			List<XElement> ieBumps = (from x in this.xdoc.Descendants()
									  where x.Name.LocalName == "Maps"
									  select x.Elements()).SelectMany(x => x).ToList();
			foreach (XElement item in ieBumps)
			{
				XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
				// Every Maps child needs xsi:type. Without it, .Value on the null attribute
				// throws.
				string type = item.Attribute(xsi + "type").Value;
				IEnumerable<XElement> ieMaps = item.Elements();
				if (type.Equals("HeightSineMap"))
				{
					this.AddSineBump(ref bm, ieMaps);
				}

				if (type.Equals("TrapezoidHeightMap"))
				{
					this.AddTrapezoidBump(ref bm, ieMaps);
				}

				if (type.Equals("HeightMap"))
				{
					this.AddCustomBump(ref bm, ieMaps);
				}
			}
		}

		/// <summary>
		/// Adds the custom bump.
		/// </summary>
		/// <param name="bm">The bm.</param>
		/// <param name="ieMaps">The ie maps.</param>
		public void AddCustomBump(ref BumpsManager bm, IEnumerable<XElement> ieMaps)
		{
			double startPointX = 0;
			double startPointY = 0;
			int TEColumnCount = 0;
			int TERowCount = 0;
			int DColumnCount = 0;
			int DRowCount = 0;
			int SColumnCount = 0;
			int SRowCount = 0;
			// Tables stay empty (0 by 0) and their counts stay 0 when the map has no S, D or Table
			// element.
			double[,] sTable = new double[0, 0];
			double[,] dTable = new double[0, 0];
			double[,] TETable = new double[0, 0];
			for (int i = 0; i < ieMaps.Count(); i++)
			{
				string BpName = ieMaps.ElementAt(i).Name.LocalName;
				switch (BpName)
				{
					case "StartPoint":
						IEnumerable<XElement> startPoint = ieMaps.ElementAt(i).Elements();
						for (int j = 0; j < startPoint.Count(); j++)
						{
							string StartPointName = startPoint.ElementAt(j).Name.LocalName;
							switch (StartPointName)
							{
								case "X":
									startPointX = Convert.ToDouble(startPoint.ElementAt(j).Value, CultureInfo.InvariantCulture);
									break;
								case "Y":
									startPointY = Convert.ToDouble(startPoint.ElementAt(j).Value, CultureInfo.InvariantCulture);
									break;
							}
						}

						break;
					case "S":
						IEnumerable<XElement> ieSTableElements = ieMaps.ElementAt(i).Elements();
						sTable = this.AddRowColumn(ieSTableElements, ref SColumnCount, ref SRowCount);
						break;
					case "D":
						IEnumerable<XElement> ieDTableElements = ieMaps.ElementAt(i).Elements();
						dTable = this.AddRowColumn(ieDTableElements, ref DColumnCount, ref DRowCount);
						break;
					case "Table":
						IEnumerable<XElement> ieTETableElements = ieMaps.ElementAt(i).Elements();
						// For the Table element, ColumnCount is written into TERowCount and
						// RowCount into TEColumnCount, which is the reverse of the argument order
						// used for S and D. bm.AddCustomBump receives them in that order.
						TETable = this.AddRowColumn(ieTETableElements, ref TERowCount, ref TEColumnCount);
						break;
				}
			}

			bm.AddCustomBump(startPointX, startPointY, SColumnCount, SRowCount, sTable, DColumnCount, DRowCount, dTable, TERowCount, TEColumnCount, TETable);
		}

		/// <summary>
		/// Adds the row column.
		/// </summary>
		/// <param name="ieTableElements">The ie table elements.</param>
		/// <param name="columns">The columns.</param>
		/// <param name="rows">The rows.</param>
		/// <returns></returns>
		public double[,] AddRowColumn(IEnumerable<XElement> ieTableElements, ref int columns, ref int rows)
		{
			// -1 marks that a count has not been read yet. The table is only allocated once both
			// ColumnCount and RowCount have been seen, whichever order they appear in.
			int col = -1;
			int row = -1;
			int tokenRow = -1;
			double[,] table = new double[0, 0];
			int retIntVal = 0;
			for (int j = 0; j < ieTableElements.Count(); j++)
			{
				string name = ieTableElements.ElementAt(j).Name.LocalName;

				if (name.Equals("ColumnCount"))
				{
					col = Convert.ToInt32(ieTableElements.ElementAt(j).Value);
					columns = col;
					retIntVal = retIntVal + 1;
				}

				if (name.Equals("RowCount"))
				{
					row = Convert.ToInt32(ieTableElements.ElementAt(j).Value);
					rows = row;
					retIntVal = retIntVal + 1;
				}

				// retIntVal is greater than 0 only right after a count element is read. So the
				// array is allocated when the second count arrives, and again if a count reappears
				// later, which would discard any rows already filled.
				if (row > -1 && col > -1 && retIntVal > 0)
				{
					// The first dimension is the column count and the second is the row count.
					// Each Column element fills one index of the first dimension. Example:
					// ColumnCount 3 and RowCount 4 allow 3 Column elements of up to 4 values each.
					table = new double[col, row];
					retIntVal = 0;
				}

				// Column elements that appear before both counts are skipped, so the counts have
				// to come first in the XML to be stored.
				if (name.Equals("Column") && row > -1 && col > -1)
				{
					tokenRow = tokenRow + 1;
					IEnumerable<XElement> ieColumnsElements = ieTableElements.ElementAt(j).Elements();
					for (int i = 0; i < ieColumnsElements.Count(); i++)
					{
						// More Column elements than ColumnCount, or more values than RowCount,
						// throws IndexOutOfRangeException.
						table[tokenRow, i] = Convert.ToDouble(ieColumnsElements.ElementAt(i).Value, CultureInfo.InvariantCulture);
					}
				}
			}

			return table;
		}

		/// <summary>
		/// Adds the sine bump.
		/// </summary>
		/// <param name="bm">The bm.</param>
		/// <param name="ieMaps">The ie maps.</param>
		public void AddSineBump(ref BumpsManager bm, IEnumerable<XElement> ieMaps)
		{
			double startPointX = 0;
			double startPointY = 0;
			double length = 0;
			double width = 0;
			double distance = 0;
			double height = 0;
			double initialOffset = 0;
			int profilecount = 0;
			double profileLength = 0;
			for (int i = 0; i < ieMaps.Count(); i++)
			{
				string BpName = ieMaps.ElementAt(i).Name.LocalName;
				string value = string.Empty;
				// StartPoint holds nested X and Y, so its concatenated text value is not read.
				if (!BpName.Equals("StartPoint"))
				{
					value = ieMaps.ElementAt(i).Value;
				}

				switch (BpName)
				{
					case "StartPoint":
						IEnumerable<XElement> startPoint = ieMaps.ElementAt(i).Elements();
						for (int j = 0; j < startPoint.Count(); j++)
						{
							string StartPointName = startPoint.ElementAt(j).Name.LocalName;
							switch (StartPointName)
							{
								case "X":
									startPointX = Convert.ToDouble(startPoint.ElementAt(j).Value, CultureInfo.InvariantCulture);
									break;
								case "Y":
									startPointY = Convert.ToDouble(startPoint.ElementAt(j).Value, CultureInfo.InvariantCulture);
									break;
							}
						}

						break;
					case "Length":
						length = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case "Width":
						width = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case "Distance":
						distance = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case "Height":
						height = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case "InitialOffset":
						initialOffset = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case "ProfileCount":
						profilecount = Convert.ToInt32(value);
						break;
					case "ProfileLength":
						profileLength = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
				}
			}

			bm.AddSineBump(startPointX, startPointY, length, width, distance, height, initialOffset, profilecount, profileLength);
		}

		/// <summary>
		/// Adds the trapezoid bump.
		/// </summary>
		/// <param name="bm">The bm.</param>
		/// <param name="ieMaps">The ie maps.</param>
		public void AddTrapezoidBump(ref BumpsManager bm, IEnumerable<XElement> ieMaps)
		{
			double startPointX = 0;
			double startPointY = 0;
			double length = 0;
			double width = 0;
			double distance = 0;
			double height = 0;
			double initialOffset = 0;
			int profilecount = 0;
			double profileLength = 0;
			double angle = 0;
			for (int i = 0; i < ieMaps.Count(); i++)
			{
				string BpName = ieMaps.ElementAt(i).Name.LocalName;
				string value = string.Empty;
				// StartPoint holds nested X and Y, so its concatenated text value is not read.
				if (!BpName.Equals("StartPoint"))
				{
					value = ieMaps.ElementAt(i).Value;
				}

				switch (BpName)
				{
					case "StartPoint":
						IEnumerable<XElement> startPoint = ieMaps.ElementAt(i).Elements();
						for (int j = 0; j < startPoint.Count(); j++)
						{
							string StartPointName = startPoint.ElementAt(j).Name.LocalName;
							switch (StartPointName)
							{
								case "X":
									startPointX = Convert.ToDouble(startPoint.ElementAt(j).Value, CultureInfo.InvariantCulture);
									break;
								case "Y":
									startPointY = Convert.ToDouble(startPoint.ElementAt(j).Value, CultureInfo.InvariantCulture);
									break;
							}
						}

						break;
					case "Length":
						length = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case "Width":
						width = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case "Distance":
						distance = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case "Height":
						height = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case "InitialOffset":
						initialOffset = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case "ProfileCount":
						profilecount = Convert.ToInt32(value);
						break;
					case "ProfileLength":
						profileLength = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
					case "Angle":
						angle = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						break;
				}
			}

			bm.AddTrapezoidBump(startPointX, startPointY, length, width, distance, height, initialOffset, profilecount, profileLength, angle);
		}

		/// <summary>
		/// Adds the heights.
		/// </summary>
		/// <param name="hm">The hm.</param>
		public void AddHeights(ref HeightsManager hm)
		{
			List<XElement> ieHeights = (from x in this.xdoc.Descendants()
										where x.Name.LocalName == "Heights"
										select x.Elements()).SelectMany(x => x).ToList();
			foreach (XElement item in ieHeights)
			{
				IEnumerable<XElement> ieHeightDist = item.Elements();
				double bpS = 0;
				double h = 0;
				double tlen = 0;
				// A missing S, H or TransitionLength stays 0 for that entry.
				for (int i = 0; i < ieHeightDist.Count(); i++)
				{
					string BpName = ieHeightDist.ElementAt(i).Name.LocalName;
					string value = ieHeightDist.ElementAt(i).Value;
					switch (BpName)
					{
						case "S":
							bpS = Convert.ToDouble(value, CultureInfo.InvariantCulture);
							break;
						case "H":
							h = Convert.ToDouble(value, CultureInfo.InvariantCulture);
							break;
						case "TransitionLength":
							tlen = Convert.ToDouble(value, CultureInfo.InvariantCulture);
							break;
					}
				}

				// Add the heights into the heights manager.
				hm.Add(bpS, h, tlen);
			}
		}

		/// <summary>
		/// Parses the lane sections.
		/// </summary>
		/// <returns></returns>
		public List<XmllaneSection> parseLaneSections()
		{
			List<XElement> ieLaneSections = (from x in this.xdoc.Descendants()
											 where x.Name.LocalName == "LaneSections"
											 select x.Elements()).SelectMany(x => x).ToList();
			List<XmllaneSection> lstlaneSection = new List<XmllaneSection>();

			foreach (XElement item in ieLaneSections)
			{
				XmllaneSection objLaneSection = new XmllaneSection();
				IEnumerable<XElement> ielaneSectionElements = item.Elements();
				for (int i = 0; i < ielaneSectionElements.Count(); i++)
				{
					switch (ielaneSectionElements.ElementAt(i).Name.LocalName)
					{
						case "Name":
							objLaneSection.name = ielaneSectionElements.ElementAt(i).Value;
							break;
						case "BorderWidth":
							objLaneSection.borderwidth = Convert.ToDouble(ielaneSectionElements.ElementAt(i).Value, CultureInfo.InvariantCulture);
							// A single BorderWidth seeds both the left and right border widths.
							// CalculateLineInterpolation later widens them separately.
							objLaneSection.Leftborderwidth = objLaneSection.borderwidth;
							objLaneSection.Rightborderwidth = objLaneSection.borderwidth;
							break;
						case "Length":
							objLaneSection.length = Convert.ToDouble(ielaneSectionElements.ElementAt(i).Value, CultureInfo.InvariantCulture);
							break;
						case "OffsetReferenceLine":
							objLaneSection.offsetReferenceLine = Convert.ToDouble(ielaneSectionElements.ElementAt(i).Value, CultureInfo.InvariantCulture);
							break;
						case "TransitionLength":
							objLaneSection.transitionLength = Convert.ToDouble(ielaneSectionElements.ElementAt(i).Value, CultureInfo.InvariantCulture);
							break;
						// Both spellings of the transition length element are accepted and fill
						// the same field. Whichever appears last wins.
						case "TransisionLength":
							objLaneSection.transitionLength = Convert.ToDouble(ielaneSectionElements.ElementAt(i).Value, CultureInfo.InvariantCulture); // ASM
							break;
					}
				}

				Centerlane objCenterlane = this.getCenterLaneList(item);

				objLaneSection.lstLane = this.getBasicLaneList(item);
				objLaneSection.centerLane = objCenterlane;

				// Widths are recalculated only in mode 2. That mode is set from LineInterpretation
				// when its value is anything other than "torneTec". This needs the lanes and the
				// centre lane assigned above first.
				if (this.mdSPACELineInterpolation == 2)
				{
					this.CalculateLineInterpolation(ref objLaneSection);
				}

				lstlaneSection.Add(objLaneSection);
			}

			return lstlaneSection;
		}

		/// <summary>
		/// Gets the center lane list.
		/// </summary>
		/// <param name="xe">The xe.</param>
		/// <returns></returns>
		public Centerlane getCenterLaneList(XElement xe)
		{
			List<XElement> ieCenterLane = (from x in xe.Descendants()
										   where x.Name.LocalName == "CenterLane"
										   select x.Elements()).SelectMany(x => x).ToList();
			Centerlane objCenterlane = new Centerlane { leftLineProperty = new LeftLineProperty(), rightLineProperty = new RightLineProperty() };

			foreach (XElement item in ieCenterLane)
			{
				switch (item.Name.LocalName)
				{
					case "Name":
						{
							objCenterlane.name = item.Value;
							break;
						}

					case "LaneIndex":
						{
							objCenterlane.laneindex = Convert.ToInt32(item.Value);
							break;
						}

					case "Width":
						{
							objCenterlane.width = Convert.ToDouble(item.Value, CultureInfo.InvariantCulture);
							break;
						}
				}

				// Any child of CenterLane that has child elements triggers a fresh read of all
				// LeftLineProperty and RightLineProperty elements under the whole lane section.
				// Those are searched from xe, not from item.
				if (item.HasElements)
				{
					// Descendants of the lane section are searched. Any LeftLineProperty in the
					// section contributes its elements, and later ones overwrite the same fields.
					List<XElement> ielstLeftLane = (from x in xe.Descendants()
													where x.Name.LocalName == "LeftLineProperty"
													select x.Elements()).SelectMany(x => x).ToList();
					LeftLineProperty objLeftLineProperty = new LeftLineProperty();
					foreach (XElement item1 in ielstLeftLane)
					{
						string innerBaseID = item1.Name.LocalName;

						switch (innerBaseID)
						{
							case "Texture":
								{
									objLeftLineProperty.texturename = item1.Value;
									break;
								}

							case "Width":
								{
									objLeftLineProperty.width = Convert.ToDouble(item1.Value, CultureInfo.InvariantCulture);
									break;
								}

							case "Gap":
								{
									objLeftLineProperty.gap = Convert.ToDouble(item1.Value, CultureInfo.InvariantCulture);
									break;
								}

							case "Length":
								{
									objLeftLineProperty.length = Convert.ToDouble(item1.Value, CultureInfo.InvariantCulture); // addition of gap later performed
									break;
								}

							case "ID":
								{
									objLeftLineProperty.id = item1.Value;
									break;
								}

							case "LineType":
								{
									objLeftLineProperty.Linetype = item1.Value;
									break;
								}

							case "LineColor":
								{
									objLeftLineProperty.LineColor = item1.Value;
									break;
								}

							case "LineDistanceRatio":
								{
									objLeftLineProperty.LineDistanceRatio = item1.Value;
									break;
								}
						}

						if (item1.HasElements)
						{
							AdditionalOuterLineProperty addOutLineproperty = this.getAdditionalOuterLineProperty(item1.Elements());

							// The additional line's width is added to the main line's width, so
							// the stored width covers both lines. Example: 0.12 plus 0.10 gives
							// 0.22.
							objLeftLineProperty.width = objLeftLineProperty.width + addOutLineproperty.width;
							// The additional line supplies the distance ratio only when the main
							// line has none. Its gap and length replace the main ones only when
							// that gap is positive. If neither line has a ratio, "-" is used.
							if (string.IsNullOrEmpty(objLeftLineProperty.LineDistanceRatio))
							{
								if (!string.IsNullOrEmpty(addOutLineproperty.LineDistanceRatio))
								{
									objLeftLineProperty.LineDistanceRatio = addOutLineproperty.LineDistanceRatio;
									if (addOutLineproperty.gap > 0)
									{
										objLeftLineProperty.gap = addOutLineproperty.gap;
										objLeftLineProperty.length = addOutLineproperty.length;
									}
								}
								else
								{
									objLeftLineProperty.LineDistanceRatio = "-";
								}
							}

							objLeftLineProperty.additionalOuterLineProperty = addOutLineproperty;
						}
					}

					objCenterlane.leftLineProperty = objLeftLineProperty;

					List<XElement> ielstRightLane = (from x in xe.Descendants()
													 where x.Name.LocalName == "RightLineProperty"
													 select x.Elements()).SelectMany(x => x).ToList();

					RightLineProperty objRightLineProperty = new RightLineProperty();
					foreach (XElement item1 in ielstRightLane)
					{
						string innerBaseID = item1.Name.LocalName;
						switch (innerBaseID)
						{
							case "Texture":
								{
									objRightLineProperty.texturename = item1.Value;
									break;
								}

							case "Width":
								{
									objRightLineProperty.width = Convert.ToDouble(item1.Value, CultureInfo.InvariantCulture);
									break;
								}

							case "Gap":
								{
									objRightLineProperty.gap = Convert.ToDouble(item1.Value, CultureInfo.InvariantCulture);
									break;
								}

							case "Length":
								{
									objRightLineProperty.length = Convert.ToDouble(item1.Value, CultureInfo.InvariantCulture); // addition of gap later performed
									break;
								}

							case "ID":
								{
									objRightLineProperty.id = item1.Value;
									break;
								}

							case "LineType":
								{
									objRightLineProperty.Linetype = item1.Value;
									break;
								}

							case "LineColor":
								{
									objRightLineProperty.LineColor = item1.Value;
									break;
								}

							case "LineDistanceRatio":
								{
									objRightLineProperty.LineDistanceRatio = item1.Value;
									break;
								}
						}

						if (item1.HasElements)
						{
							AdditionalOuterLineProperty addOutLineproperty = this.getAdditionalOuterLineProperty(item1.Elements());

							objRightLineProperty.width = objRightLineProperty.width + addOutLineproperty.width;
							if (string.IsNullOrEmpty(objRightLineProperty.LineDistanceRatio))
							{
								if (!string.IsNullOrEmpty(addOutLineproperty.LineDistanceRatio))
								{
									objRightLineProperty.LineDistanceRatio = addOutLineproperty.LineDistanceRatio;
									if (addOutLineproperty.gap > 0)
									{
										objRightLineProperty.gap = addOutLineproperty.gap;
										objRightLineProperty.length = addOutLineproperty.length;
									}
								}
								else
								{
									objRightLineProperty.LineDistanceRatio = "-";
								}
							}

							objRightLineProperty.additionalOuterLineProperty = addOutLineproperty;
						}
					}

					objCenterlane.rightLineProperty = objRightLineProperty;
				}
			}

			//// addition of gap to length of the Line Property
			objCenterlane.leftLineProperty.length = objCenterlane.leftLineProperty.length + objCenterlane.leftLineProperty.gap;
			// An empty ratio is replaced with "-" before the lookup, so the lookup key is never
			// empty.
			if (string.IsNullOrEmpty(objCenterlane.leftLineProperty.LineDistanceRatio))
			{
				objCenterlane.leftLineProperty.LineDistanceRatio = "-";
			}

			// The lookup key is the category "Lines", fixed placeholders, then the line's colour,
			// type and ratio. The constructor defaults are "White" and "Solid".
			string leftIndex = XLSReader.getTextureIndex("Lines", "not req", "White", objCenterlane.leftLineProperty.LineColor, objCenterlane.leftLineProperty.Linetype, objCenterlane.leftLineProperty.LineDistanceRatio);
			string leftrotation = XLSReader.getTextureRotation("Lines", "not req", "White", objCenterlane.leftLineProperty.LineColor, objCenterlane.leftLineProperty.Linetype, objCenterlane.leftLineProperty.LineDistanceRatio);
			if (!string.IsNullOrEmpty(leftrotation))
			{
				// Convert.ToInt32 throws if the rotation text is not an integer.
				objCenterlane.leftLineProperty.textureRotation = Convert.ToInt32(leftrotation);
			}
			else
			{
				objCenterlane.leftLineProperty.textureRotation = 0;
			}

			if (!string.IsNullOrEmpty(leftIndex))
			{
				// The index is read as "X.Y". A string without a dot makes left[1] throw.
				string[] left = leftIndex.Split('.');
				int leftLineX = Convert.ToInt32(left[0]);
				int leftLineY = Convert.ToInt32(left[1]);
				objCenterlane.leftLineProperty.textureIndex = new System.Windows.Point(leftLineX, leftLineY);
			}
			else
			{
				// -1,-1 marks a line with no texture found.
				objCenterlane.leftLineProperty.textureIndex = new System.Windows.Point(-1, -1);
			}

			//// addition of gap to length of the Line Property
			objCenterlane.rightLineProperty.length = objCenterlane.rightLineProperty.length + objCenterlane.rightLineProperty.gap;
			if (string.IsNullOrEmpty(objCenterlane.rightLineProperty.LineDistanceRatio))
			{
				objCenterlane.rightLineProperty.LineDistanceRatio = "-";
			}
			
			string rightIndex = XLSReader.getTextureIndex("Lines", "not req", "White", objCenterlane.rightLineProperty.LineColor, objCenterlane.rightLineProperty.Linetype, objCenterlane.rightLineProperty.LineDistanceRatio);
			string rightrotation = XLSReader.getTextureRotation("Lines", "not req", "White", objCenterlane.rightLineProperty.LineColor, objCenterlane.rightLineProperty.Linetype, objCenterlane.rightLineProperty.LineDistanceRatio);
			if (!string.IsNullOrEmpty(rightrotation))
			{
				objCenterlane.rightLineProperty.textureRotation = Convert.ToInt32(rightrotation);
			}
			else
			{
				objCenterlane.rightLineProperty.textureRotation = 0;
			}

			if (!string.IsNullOrEmpty(rightIndex))
			{
				// The index is read as "X.Y". A string without a dot makes right[1] throw.
				string[] right = rightIndex.Split('.');
				int rightlineX = Convert.ToInt32(right[0]);
				int rightlineY = Convert.ToInt32(right[1]);
				objCenterlane.rightLineProperty.textureIndex = new System.Windows.Point(rightlineX, rightlineY);
			}
			else
			{
				// -1,-1 marks a line with no texture found.
				objCenterlane.rightLineProperty.textureIndex = new System.Windows.Point(-1, -1);
			}

			return objCenterlane;
		}

		/// <summary>
		/// Gets the basic lane list.
		/// </summary>
		/// <param name="xe">The xe.</param>
		/// <returns></returns>
		public List<Lane> getBasicLaneList(XElement xe)
		{
			List<XElement> ieLanes = (from x in xe.Descendants()
									  where x.Name.LocalName == "Lanes"
									  select x.Elements()).SelectMany(x => x).ToList();
			List<Lane> lstLane = new List<Lane>();
			
			foreach (XElement item in ieLanes)
			{
				IEnumerable<XElement> ieBasicLaneElements = item.Elements();
				Lane objLane = new Lane { outerLineProperty = new OuterLineProperty() };
				for (int i = 0; i < ieBasicLaneElements.Count(); i++)
				{
					string name = ieBasicLaneElements.ElementAt(i).Name.LocalName;
					switch (name)
					{
						case "Name":
							objLane.name = ieBasicLaneElements.ElementAt(i).Value;
							break;
						case "LaneIndex":
							objLane.laneindex = Convert.ToInt32(ieBasicLaneElements.ElementAt(i).Value);
							break;
						case "Width":
							objLane.width = Convert.ToDouble(ieBasicLaneElements.ElementAt(i).Value, CultureInfo.InvariantCulture);
							break;
					}

					// Any child of a lane that has child elements is parsed as an outer line
					// property. A lane whose line element is missing keeps a default one.
					if (ieBasicLaneElements.ElementAt(i).HasElements)
					{
						OuterLineProperty objLineProperty = new OuterLineProperty();
						IEnumerable<XElement> ieOuterLineProperty = ieBasicLaneElements.ElementAt(i).Elements();
						for (int j = 0; j < ieOuterLineProperty.Count(); j++)
						{
							switch (ieOuterLineProperty.ElementAt(j).Name.LocalName)
							{
								case "Texture":
									objLineProperty.texturename = ieOuterLineProperty.ElementAt(j).Value;
									break;
								case "Width":
									objLineProperty.width = float.Parse(ieOuterLineProperty.ElementAt(j).Value, CultureInfo.InvariantCulture);
									break;
								case "Gap":
									objLineProperty.gap = Convert.ToDouble(ieOuterLineProperty.ElementAt(j).Value, CultureInfo.InvariantCulture);
									break;
								case "Length":
									objLineProperty.length = Convert.ToDouble(ieOuterLineProperty.ElementAt(j).Value, CultureInfo.InvariantCulture);
									break;
								case "ID":
									objLineProperty.id = ieOuterLineProperty.ElementAt(j).Value;
									break;
								case "LineType":
									objLineProperty.Linetype = ieOuterLineProperty.ElementAt(j).Value;
									break;
								case "LineColor":
									objLineProperty.LineColor = ieOuterLineProperty.ElementAt(j).Value;
									break;
								case "LineDistanceRatio":
									objLineProperty.LineDistanceRatio = ieOuterLineProperty.ElementAt(j).Value;
									break;
							}

							// A nested element inside the outer line is read as the additional
							// line. The same merge rules as the centre lines apply: widths add,
							// and the ratio, gap and length are taken over only when no ratio is
							// set.
							if (ieOuterLineProperty.ElementAt(j).HasElements)
							{
								AdditionalOuterLineProperty addOutLineproperty = this.getAdditionalOuterLineProperty(ieOuterLineProperty.ElementAt(j).Elements());

								objLineProperty.width = objLineProperty.width + addOutLineproperty.width;
								if (string.IsNullOrEmpty(objLineProperty.LineDistanceRatio))
								{
									if (!string.IsNullOrEmpty(addOutLineproperty.LineDistanceRatio))
									{
										objLineProperty.LineDistanceRatio = addOutLineproperty.LineDistanceRatio;
										if (addOutLineproperty.gap > 0)
										{
											objLineProperty.gap = addOutLineproperty.gap;
											objLineProperty.length = addOutLineproperty.length;
										}
									}
									else
									{
										objLineProperty.LineDistanceRatio = "-";
									}
								}

								objLineProperty.additionalOuterLineProperty = addOutLineproperty;
							}
						}

						// One full repeat is dash plus gap. The OuterLineProperty default length
						// is 1, so a line with no Length gets 1 plus its gap.
						objLineProperty.length = objLineProperty.length + objLineProperty.gap;
						if (string.IsNullOrEmpty(objLineProperty.LineDistanceRatio))
						{
							objLineProperty.LineDistanceRatio = "-";
						}

						objLane.outerLineProperty = objLineProperty;

						string lineind = XLSReader.getTextureIndex("Lines", "not req", "White", objLane.outerLineProperty.LineColor, objLane.outerLineProperty.Linetype, objLane.outerLineProperty.LineDistanceRatio);
						string lineRot = XLSReader.getTextureRotation("Lines", "not req", "White", objLane.outerLineProperty.LineColor, objLane.outerLineProperty.Linetype, objLane.outerLineProperty.LineDistanceRatio);
						
						if (!string.IsNullOrEmpty(lineRot))
						{
							objLane.outerLineProperty.textureRotation = Convert.ToInt32(lineRot);
						}
						else
						{
							objLane.outerLineProperty.textureRotation = 0;
						}

						if (!string.IsNullOrEmpty(lineind))
						{
							// The index is read as "X.Y". A string without a dot makes sep[1]
							// throw.
							string[] sep = lineind.Split('.');
							int lineX = Convert.ToInt32(sep[0]);
							int lineY = Convert.ToInt32(sep[1]);
							objLane.outerLineProperty.textureIndex = new System.Windows.Point(lineX, lineY);
						}
						else
						{
							// -1,-1 marks a line with no texture found.
							objLane.outerLineProperty.textureIndex = new System.Windows.Point(-1, -1);
						}
					}
				}

				lstLane.Add(objLane);
			}

			return lstLane;
		}

		/// <summary>
		/// Gets the additional outer line property.
		/// </summary>
		/// <param name="ieAdditonalOuterLineProperty">The ie additonal outer line property.</param>
		/// <returns></returns>
		public AdditionalOuterLineProperty getAdditionalOuterLineProperty(IEnumerable<XElement> ieAdditonalOuterLineProperty)
		{
			AdditionalOuterLineProperty additionalOuterLineProperty = new AdditionalOuterLineProperty();

			for (int j1 = 0; j1 < ieAdditonalOuterLineProperty.Count(); j1++)
			{
				switch (ieAdditonalOuterLineProperty.ElementAt(j1).Name.LocalName)
				{
					case "Texture":
						additionalOuterLineProperty.texturename = ieAdditonalOuterLineProperty.ElementAt(j1).Value;
						break;
					case "Width":
						additionalOuterLineProperty.width = Convert.ToDouble(ieAdditonalOuterLineProperty.ElementAt(j1).Value, CultureInfo.InvariantCulture);
						break;
					case "Gap":
						additionalOuterLineProperty.gap = Convert.ToDouble(ieAdditonalOuterLineProperty.ElementAt(j1).Value, CultureInfo.InvariantCulture);
						break;
					case "Length":
						additionalOuterLineProperty.length = Convert.ToDouble(ieAdditonalOuterLineProperty.ElementAt(j1).Value, CultureInfo.InvariantCulture);
						break;
					case "ID":
						additionalOuterLineProperty.id = ieAdditonalOuterLineProperty.ElementAt(j1).Value;
						break;
					case "LineType":
						additionalOuterLineProperty.Linetype = ieAdditonalOuterLineProperty.ElementAt(j1).Value;
						break;
					case "LineColor":
						additionalOuterLineProperty.LineColor = ieAdditonalOuterLineProperty.ElementAt(j1).Value;
						break;
					case "LineDistanceRatio":
						additionalOuterLineProperty.LineDistanceRatio = ieAdditonalOuterLineProperty.ElementAt(j1).Value;
						break;
				}
			}

			return additionalOuterLineProperty;
		}

		/// <summary>
		/// Parses the segments.
		/// </summary>
		/// <returns></returns>
		public List<XmlRoadSegment> parseSegments()
		{
			List<XElement> ieSegments = (from x in this.xdoc.Descendants()
										 where x.Name.LocalName == "Segments"
										 select x.Elements()).SelectMany(x => x).ToList();
			List<XmlRoadSegment> list = new List<XmlRoadSegment>();

			foreach (XElement item in ieSegments)
			{
				XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
				// Every segment element needs xsi:type. A type other than the four listed is
				// dropped without an error.
				string type = item.Attribute(xsi + "type").Value;
				IEnumerable<XElement> ieSegmentElements = item.Elements();
				switch (type)
				{
					// A new segment object is created for each element, so the list keeps separate
					// instances in file order.
					case "Straight":
						{
							XmlRoadSegment objStraight = new XmlRoadSegment();
							this.GetStraight(ref objStraight, ieSegmentElements);
							list.Add(objStraight);
						}

						break;
					case "Circular":
						{
							XmlRoadSegment objCircular = new XmlRoadSegment();
							this.GetCircular(ref objCircular, ieSegmentElements);
							list.Add(objCircular);
						}

						break;
					case "Clothoid":
						{
							XmlRoadSegment objClothoid = new XmlRoadSegment();
							this.GetClothoid(ref objClothoid, ieSegmentElements);
							list.Add(objClothoid);
						}

						break;
					case "Spline":
						{
							XmlRoadSegment objSpline = new XmlRoadSegment();
							this.GetSpline(ref objSpline, ieSegmentElements);
							list.Add(objSpline);
						}

						break;
				}
			}

			return list;
		}

		/// <summary>
		/// Gets the straight.
		/// </summary>
		/// <param name="objStraight">The obj straight.</param>
		/// <param name="ieSegments">The ie segments.</param>
		/// <returns></returns>
		private XmlRoadSegment GetStraight(ref XmlRoadSegment objStraight, IEnumerable<XElement> ieSegments)
		{
			objStraight.type = "Straight";
			for (int i = 0; i < ieSegments.Count(); i++)
			{
				switch (ieSegments.ElementAt(i).Name.LocalName)
				{
					case "Name":
						objStraight.name = ieSegments.ElementAt(i).Value;
						break;
					case "Length":
						objStraight.length = Convert.ToDouble(ieSegments.ElementAt(i).Value, CultureInfo.InvariantCulture);
						break;
				}
			}

			return objStraight;
		}

		/// <summary>
		/// Gets the circular.
		/// </summary>
		/// <param name="objCircular">The obj circular.</param>
		/// <param name="ieSegments">The ie segments.</param>
		/// <returns></returns>
		private XmlRoadSegment GetCircular(ref XmlRoadSegment objCircular, IEnumerable<XElement> ieSegments)
		{
			objCircular.type = "Circular";
			for (int i = 0; i < ieSegments.Count(); i++)
			{
				switch (ieSegments.ElementAt(i).Name.LocalName)
				{
					case "Name":
						objCircular.name = ieSegments.ElementAt(i).Value;
						break;
					case "Length":
						objCircular.length = Convert.ToDouble(ieSegments.ElementAt(i).Value, CultureInfo.InvariantCulture);
						break;
					case "Radius":
						objCircular.radius = Convert.ToDouble(ieSegments.ElementAt(i).Value, CultureInfo.InvariantCulture);
						break;
				}
			}

			return objCircular;
		}

		/// <summary>
		/// Gets the clothoid.
		/// </summary>
		/// <param name="objClothoid">The obj clothoid.</param>
		/// <param name="ieSegments">The ie segments.</param>
		/// <returns></returns>
		private XmlRoadSegment GetClothoid(ref XmlRoadSegment objClothoid, IEnumerable<XElement> ieSegments)
		{
			objClothoid.type = "Clothoid";
			for (int i = 0; i < ieSegments.Count(); i++)
			{
				switch (ieSegments.ElementAt(i).Name.LocalName)
				{
					case "Name":
						objClothoid.name = ieSegments.ElementAt(i).Value;
						break;
					case "Length":
						objClothoid.length = Convert.ToDouble(ieSegments.ElementAt(i).Value, CultureInfo.InvariantCulture);
						break;
					case "Radius":
						{
							// The literal "INF" leaves radius at 0 and sets sradius to "INF".
							// Consumers have to check sradius before using radius.
							if (ieSegments.ElementAt(i).Value.Equals("INF")) 
							{
								objClothoid.sradius = "INF";
							}
							else
							{
								objClothoid.radius = Convert.ToDouble(ieSegments.ElementAt(i).Value, CultureInfo.InvariantCulture);
								// A numeric radius clears sradius, so an empty sradius means
								// radius is valid.
								objClothoid.sradius = string.Empty;
							}
						}

						break;
					case "IsInfinite":
						objClothoid.isinfinite = ieSegments.ElementAt(i).Value;
						break;
				}
			}

			return objClothoid;
		}

		/// <summary>
		/// Gets the spline.
		/// </summary>
		/// <param name="objSpline">The obj spline.</param>
		/// <param name="ieSegments">The ie segments.</param>
		/// <returns></returns>
		private XmlRoadSegment GetSpline(ref XmlRoadSegment objSpline, IEnumerable<XElement> ieSegments)
		{
			objSpline.type = "Spline";
			// Length defaults to 150 when the spline has no Length element.
			objSpline.length = 150;

			for (int i = 0; i < ieSegments.Count(); i++)
			{
				switch (ieSegments.ElementAt(i).Name.LocalName)
				{
					case "Name":
						objSpline.name = ieSegments.ElementAt(i).Value;
						break;
					case "A":
						IEnumerable<XElement> ieSplineParamA = ieSegments.ElementAt(i).Elements();
						// A and the other coefficients take exactly the first two child values in
						// document order, and their element names are ignored. Fewer than two
						// children throws.
						double a = Convert.ToDouble(ieSplineParamA.ElementAt(0).Value, CultureInfo.InvariantCulture);
						double b = Convert.ToDouble(ieSplineParamA.ElementAt(1).Value, CultureInfo.InvariantCulture);
						objSpline.A = new double[] { a, b };
						break;
					case "B":
						IEnumerable<XElement> ieSplineParamB = ieSegments.ElementAt(i).Elements();
						a = Convert.ToDouble(ieSplineParamB.ElementAt(0).Value, CultureInfo.InvariantCulture);
						b = Convert.ToDouble(ieSplineParamB.ElementAt(1).Value, CultureInfo.InvariantCulture);
						objSpline.B = new double[] { a, b };
						break;
					case "C":
						IEnumerable<XElement> ieSplineParamC = ieSegments.ElementAt(i).Elements();
						a = Convert.ToDouble(ieSplineParamC.ElementAt(0).Value, CultureInfo.InvariantCulture);
						b = Convert.ToDouble(ieSplineParamC.ElementAt(1).Value, CultureInfo.InvariantCulture);
						objSpline.C = new double[] { a, b };
						break;
					case "D":
						IEnumerable<XElement> ieSplineParamD = ieSegments.ElementAt(i).Elements();
						a = Convert.ToDouble(ieSplineParamD.ElementAt(0).Value, CultureInfo.InvariantCulture);
						b = Convert.ToDouble(ieSplineParamD.ElementAt(1).Value, CultureInfo.InvariantCulture);
						objSpline.D = new double[] { a, b };
						break;
					case "RelativeEndVector":
						IEnumerable<XElement> ieRelativeEndVector = ieSegments.ElementAt(i).Elements();
						a = Convert.ToDouble(ieRelativeEndVector.ElementAt(0).Value, CultureInfo.InvariantCulture);
						b = Convert.ToDouble(ieRelativeEndVector.ElementAt(1).Value, CultureInfo.InvariantCulture);
						// The end vector takes the first three child values. Fewer than three
						// throws.
						double c = Convert.ToDouble(ieRelativeEndVector.ElementAt(2).Value, CultureInfo.InvariantCulture);
						objSpline.relativeEndVector = new double[] { a, b, c };
						break;
					case "Length":
						objSpline.length = Convert.ToDouble(ieSegments.ElementAt(i).Value, CultureInfo.InvariantCulture);
						break;
				}
			}

			return objSpline;
		}

		/// <summary>
		/// Parses the start parameter.
		/// </summary>
		/// <returns></returns>
		public StartParameter parseStartParameter()
		{
			StartParameter objStartParameter = new StartParameter();
			List<XElement> ieStartParameter = (from x in this.xdoc.Descendants()
											   where x.Name.LocalName == "StartParameter"
											   select x.Elements()).SelectMany(x => x).ToList();

			foreach (XElement item in ieStartParameter)
			{
				switch (item.Name.LocalName)
				{
					case "X":
						// Start values stay strings. A missing element leaves its field null.
						objStartParameter.X = item.Value;
						break;
					case "Y":
						objStartParameter.Y = item.Value;
						break;
					case "Tangent":
						objStartParameter.Tangent = item.Value;
						break;
				}
			}

			return objStartParameter;
		}

		/// <summary>
		/// Parses the road network file.
		/// </summary>
		/// <param name="xmlFileName">Name of the XML file.</param>
		/// <returns></returns>
		public ArrayList parseRoadNetworkFile(string xmlFileName)
		{
			ArrayList arrListRoadNetwork = new ArrayList();
			XDocument networkxdoc = XDocument.Load(xmlFileName);
			List<XElement> roadNameNodes = (from x in networkxdoc.Descendants()
											where x.Name.LocalName == "Roads"
											select x.Elements()).SelectMany(x => x).ToList();
			foreach (XElement roadName in roadNameNodes)
			{
				// Only Road children of Roads are collected. Other siblings are ignored.
				if (roadName.Name.LocalName.Equals("Road"))
				{
					// Road entries are resolved relative to the network file's directory. The
					// paths are not checked for existence.
					string wholepath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(xmlFileName), roadName.Value);
					arrListRoadNetwork.Add(wholepath);
				}
			}

			return arrListRoadNetwork;
		}

		/// <summary>
		/// Gets the surface codition maps.
		/// </summary>
		/// <returns></returns>
		public List<xmlSurfaceConditionMaps> GetSurfaceCoditionMaps()
		{
			List<XElement> ieMaps = (from x in this.xdoc.Descendants()
									 where x.Name.LocalName == "Maps"
									 select x.Elements()).SelectMany(x => x).ToList();

			List<xmlSurfaceConditionMaps> lstmaps = new List<xmlSurfaceConditionMaps>();

			foreach (XElement item in ieMaps)
			{
				XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

				// Every child of Maps must carry an xsi:type attribute. Without one, .Value on the
				// null attribute throws.
				string type = item.Attribute(xsi + "type").Value;
				// Maps holds bump maps as well, and AddBumps handles those. Only TireMap entries
				// become surface condition maps.
				if (type.Equals("TireMap"))
				{
					xmlSurfaceConditionMaps objmaps = new xmlSurfaceConditionMaps();
					IEnumerable<XElement> ieMapElements = item.Elements();
					for (int i = 0; i < ieMapElements.Count(); i++)
					{
						switch (ieMapElements.ElementAt(i).Name.LocalName)
						{
							case "Name":
								objmaps.name = ieMapElements.ElementAt(i).Value;
								break;
							case "StartPoint":
								IEnumerable<XElement> StartPoint = ieMapElements.ElementAt(i).Elements();
								for (int j = 0; j < StartPoint.Count(); j++)
								{
									switch (StartPoint.ElementAt(j).Name.LocalName)
									{
										case "X":
											objmaps.X = Convert.ToDouble(StartPoint.ElementAt(j).Value, CultureInfo.InvariantCulture);
											break;
										case "Y":
											objmaps.Y = Convert.ToDouble(StartPoint.ElementAt(j).Value, CultureInfo.InvariantCulture);
											break;
									}
								}

								break;
							case "Length":
								objmaps.length = Convert.ToDouble(ieMapElements.ElementAt(i).Value, CultureInfo.InvariantCulture);
								break;
							case "Width":
								objmaps.width = Convert.ToDouble(ieMapElements.ElementAt(i).Value, CultureInfo.InvariantCulture);
								break;
							case "Tireparameter":
								objmaps.Tireparameter = ieMapElements.ElementAt(i).Value;
								// Unlike GetRoadSurfaceTextureIndex, the friction argument here is
								// the fixed string "friction" and the tire parameter is the lookup
								// key.
								string textureIndex = XLSReader.getRoadSurfaceTextureIndex("friction", objmaps.Tireparameter);

								if (string.IsNullOrEmpty(textureIndex))
								{
									objmaps.textureIndexX = 6;
									objmaps.textureIndexY = 6;
									// No texture index found for this tire parameter, so the
									// default 6,6 is kept and the loop moves on to the next map
									// element, skipping the split below.
									continue;
								}

								// The index string is expected as "X.Y". A string without a dot
								// makes rowColumn[1] throw.
								string[] rowColumn = textureIndex.Split('.');
								objmaps.textureIndexX = Convert.ToInt32(rowColumn[0]);
								objmaps.textureIndexY = Convert.ToInt32(rowColumn[1]);

								break;
						}
					}

					lstmaps.Add(objmaps);
				}
			}

			return lstmaps;
		}

		/// <summary>
		/// This function takes care of line interpolation option and calculate the width of the lines.
		/// </summary>
		/// <param name="objLaneSection">The object lane section.</param>
		private void CalculateLineInterpolation(ref XmllaneSection objLaneSection)
		{
			Dictionary<int, double> laneDictionary = new Dictionary<int, double>();
			// Both extremes start at 0, so hiIndex stays 0 when there are no positive lanes, and
			// lowIndex stays 0 when there are no negative lanes. The border branches below depend
			// on this.
			int hiIndex = 0; /* used for finding proper road surface condition maps*/
			int lowIndex = 0; /* used for finding proper road surface condition maps*/
			foreach (Lane lane in objLaneSection.lstLane)
			{
				// Dictionary.Add throws on a duplicate key, so two lanes with the same laneindex
				// in one section stop the calculation. This also reads outerLineProperty.width, so
				// every lane is expected to have an outer line property.
				laneDictionary.Add(lane.laneindex, lane.outerLineProperty.width);

				// Tracks the most negative index, which is the outermost lane on the right side.
				if (lowIndex > lane.laneindex)
				{
					lowIndex = lane.laneindex; /* used for finding proper road surface condition maps*/
				}

				// Tracks the most positive index, which is the outermost lane on the left side.
				if (hiIndex < lane.laneindex)
				{
					hiIndex = lane.laneindex; /* used for finding proper road surface condition maps*/
				}
			}

			// Widths are adjusted in place on the Lane objects. The line widths used come from
			// laneDictionary, taken before this loop, so the adjustment order does not change the
			// result.
			foreach (Lane lane in objLaneSection.lstLane)
			{
				if (lane.laneindex == 1 || lane.laneindex == -1)
				{
					// if -1 number lane present then center line width should also added.
					if (lane.laneindex == -1)
					{
						// Lane -1 borders the centre lane on the right, so it absorbs half of the
						// centre right line's width plus half of its own outer line. Example: lane
						// width 3.5, centre right line 0.12, outer line 0.15 gives 3.5 + 0.06 +
						// 0.075 = 3.635.
						lane.width = lane.width + (objLaneSection.centerLane.rightLineProperty.width / 2) + (lane.outerLineProperty.width / 2);
					}
					else
					{
						// Lane 1 borders the centre lane on the left, so it absorbs half of the
						// centre left line's width plus half of its own outer line.
						lane.width = lane.width + (objLaneSection.centerLane.leftLineProperty.width / 2) + (lane.outerLineProperty.width / 2);
					}
				}
				else
				{
					// Stays 0 when the neighbouring lane index is not in the dictionary, so a gap
					// in the indices adds no inner line width.
					double innerLineWidth = 0;
					if (lane.laneindex > 0)
					{
						if (laneDictionary.ContainsKey(lane.laneindex - 1))
						{
							innerLineWidth = laneDictionary[lane.laneindex - 1];
						}
					}
					else
					{
						if (laneDictionary.ContainsKey(lane.laneindex + 1))
						{
							innerLineWidth = laneDictionary[lane.laneindex + 1];
						}
					}

					// A lane further out absorbs half of the outer line of the next lane toward
					// the centre (index minus 1 for positive, plus 1 for negative), plus half of
					// its own outer line. If that neighbour index is absent, only its own half
					// line is added.
					lane.width = lane.width + (innerLineWidth / 2) + (lane.outerLineProperty.width / 2);
				}
			}

			if (objLaneSection.centerLane != null)
			{
				// The centre lane grows by half of each of its two lines. Example: width 0.2 with
				// lines of 0.12 and 0.12 gives 0.32.
				objLaneSection.centerLane.width = objLaneSection.centerLane.width + (objLaneSection.centerLane.leftLineProperty.width / 2) + (objLaneSection.centerLane.rightLineProperty.width / 2);
				// With no left lanes the left border meets the centre left line, so half of that
				// line is added. Otherwise half of the outermost left lane's outer line is added.
				if (hiIndex == 0)
				{
					objLaneSection.Leftborderwidth = objLaneSection.Leftborderwidth + (objLaneSection.centerLane.leftLineProperty.width / 2);
				}
				else
				{
					// hiIndex is a key here because it was taken from a lane that was already
					// added to laneDictionary.
					objLaneSection.Leftborderwidth = objLaneSection.Leftborderwidth + (laneDictionary[hiIndex] / 2);
				}

				// With no right lanes the right border meets the centre right line. Otherwise half
				// of the outermost right lane's outer line is added.
				if (lowIndex == 0)
				{
					objLaneSection.Rightborderwidth = objLaneSection.Rightborderwidth + (objLaneSection.centerLane.rightLineProperty.width / 2);
				}
				else
				{
					objLaneSection.Rightborderwidth = objLaneSection.Rightborderwidth + (laneDictionary[lowIndex] / 2);
				}
			}
		}

		/// <summary>
		/// Gets the index of the road surface texture.
		/// </summary>
		/// <param name="Row">The row.</param>
		/// <param name="Column">The column.</param>
		public void GetRoadSurfaceTextureIndex(ref int Row, ref int Column)
		{
			List<XElement> ieSurfaceCondition = (from x in this.xdoc.Descendants()
									 where x.Name.LocalName == "SurfaceCondition"
									 select x.Elements()).SelectMany(x => x).ToList();
			string friction = " ";
			string TireParameter = " ";

			// When Friction or TireParameter appears more than once, the last value wins.
			foreach (XElement item in ieSurfaceCondition)
			{
				switch (item.Name.LocalName)
				{
					case "Friction":
						friction = item.Value;
						break;
					case "TireParameter":
						TireParameter = item.Value;
						break;
				}
			}

			// When no SurfaceCondition element exists, both keys stay a single space and are
			// passed to the lookup as they are.
			string textureIndex = XLSReader.getRoadSurfaceTextureIndex(friction, TireParameter);
			if (!string.IsNullOrEmpty(textureIndex))
			{
				// The index string is split as "Row.Column".
				string[] rowColumn = textureIndex.Split('.');
				Row = Convert.ToInt32(rowColumn[0]);
				Column = Convert.ToInt32(rowColumn[1]);
			}
			else
			{
				// A missing lookup result falls back to row 1 and column 1.
				Row = 1;
				Column = 1;
			}
		}

		/// <summary>
		/// Class XmllaneSection.
		/// </summary>
		public class XmllaneSection
		{
			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			/// <value>The name.</value>
			public string name { get; set; }

			/// <summary>
			/// Gets or sets the border width.
			/// </summary>
			/// <value>The border width.</value>
			public double borderwidth { get; set; }

			/// <summary>
			/// Gets or sets the Leftborderwidth.
			/// </summary>
			/// <value>The Leftborderwidth.</value>
			public double Leftborderwidth { get; set; }

			/// <summary>
			/// Gets or sets the Rightborderwidth.
			/// </summary>
			/// <value>The Rightborderwidth.</value>
			public double Rightborderwidth { get; set; }

			/// <summary>
			/// Gets or sets the length.
			/// </summary>
			/// <value>The length.</value>
			public double length { get; set; }

			/// <summary>
			/// Gets or sets the offset reference line.
			/// </summary>
			/// <value>The offset reference line.</value>
			public double offsetReferenceLine { get; set; }

			/// <summary>
			/// Gets or sets the length of the transition.
			/// </summary>
			/// <value>The length of the transition.</value>
			public double transitionLength { get; set; }

			/// <summary>
			/// Gets or sets the center lane.
			/// </summary>
			/// <value>The center lane.</value>
			public Centerlane centerLane { get; set; }

			/// <summary>
			/// Gets or sets the lst lane.
			/// </summary>
			/// <value>The lst lane.</value>
			public List<Lane> lstLane { get; set; }
		}

		/// <summary>
		/// Class Centerlane.
		/// </summary>
		public class Centerlane
		{
			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			/// <value>The name.</value>
			public string name { get; set; }

			/// <summary>
			/// Gets or sets the laneindex.
			/// </summary>
			/// <value>The laneindex.</value>
			public int laneindex { get; set; }

			/// <summary>
			/// Gets or sets the width.
			/// </summary>
			/// <value>The width.</value>
			public double width { get; set; }

			/// <summary>
			/// Gets or sets the left line property.
			/// </summary>
			/// <value>The left line property.</value>
			public LeftLineProperty leftLineProperty { get; set; }

			/// <summary>
			/// Gets or sets the right line property.
			/// </summary>
			/// <value>The right line property.</value>
			public RightLineProperty rightLineProperty { get; set; }
		}

		/// <summary>
		/// Class LeftLineProperty.
		/// </summary>
		public class LeftLineProperty
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="LeftLineProperty"/> class.
			/// </summary>
			public LeftLineProperty()
			{
				this.Linetype = "Solid";
				this.LineColor = "White";
				// An empty ratio is later replaced with "-" before any texture lookup.
				this.LineDistanceRatio = "";
				this.length = 0;
				this.gap = 0;
			}

			/// <summary>
			/// Gets or sets the id.
			/// </summary>
			/// <value>The id.</value>
			public string id { get; set; }

			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			/// <value>The name.</value>
			public string name { get; set; }

			/// <summary>
			/// Gets or sets the texturename.
			/// </summary>
			/// <value>The texturename.</value>
			public string texturename { get; set; }

			/// <summary>
			/// Gets or sets the width.
			/// </summary>
			/// <value>The width.</value>
			public double width { get; set; }

			/// <summary>
			/// Gets or sets the gap.
			/// </summary>
			/// <value>The gap.</value>
			public double gap { get; set; }

			/// <summary>
			/// Gets or sets the length.
			/// </summary>
			/// <value>The length.</value>
			public double length { get; set; }

			/// <summary>
			/// Gets or sets the additional outer line property.
			/// </summary>
			/// <value>The additional outer line property.</value>
			public AdditionalOuterLineProperty additionalOuterLineProperty { get; set; }

			/// <summary>
			/// Gets or sets the index of the texture.
			/// </summary>
			/// <value>The index of the texture.</value>
			public Point textureIndex { get; set; }

			/// <summary>
			/// Gets or sets the texture rotation.
			/// </summary>
			/// <value>The texture rotation.</value>
			public int textureRotation { get; set; }

			/// <summary>
			/// Gets or sets the Linetype.
			/// </summary>
			/// <value>The Linetype.</value>
			public string Linetype { get; set; }

			/// <summary>
			/// Gets or sets the LineColor.
			/// </summary>
			/// <value>The LineColor.</value>
			public string LineColor { get; set; }

			/// <summary>
			/// Gets or sets the LineDistanceRatio.
			/// </summary>
			/// <value>The LineDistanceRatio.</value>
			public string LineDistanceRatio { get; set; }
		}

		/// <summary>
		/// Class AdditionalOuterLineProperty.
		/// </summary>
		public class AdditionalOuterLineProperty
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="AdditionalOuterLineProperty"/> class.
			/// </summary>
			public AdditionalOuterLineProperty()
			{
				// Empty strings here let the string.IsNullOrEmpty checks decide whether the
				// additional line supplies a ratio.
				LineColor = "";
				Linetype = "";
				LineDistanceRatio = "";
				gap = 0;
				length = 0;
			}

			/// <summary>
			/// Gets or sets ID
			/// </summary>
			/// <value>
			/// The identifier.
			/// </value>
			public string id { get; set; }

			/// <summary>
			/// the value and representation of the attribute Texture
			/// </summary>
			/// <value>
			/// The name of the texture.
			/// </value>
			public string texturename { get; set; }

			/// <summary>
			/// the value and representation of the attribute Width
			/// </summary>
			/// <value>
			/// The width.
			/// </value>
			public double width { get; set; }

			/// <summary>
			/// the value and representation of the attribute Gap
			/// </summary>
			/// <value>
			/// The gap.
			/// </value>
			public double gap { get; set; }

			/// <summary>
			/// the value and representation of the attribute Length
			/// </summary>
			/// <value>
			/// The length.
			/// </value>
			public double length { get; set; }

			/// <summary>
			/// the value and representation of the attribute LineType
			/// </summary>
			/// <value>
			/// The line type.
			/// </value>
			public string Linetype { get; set; }

			/// <summary>
			/// the value and representation of the attribute LineColor
			/// </summary>
			/// <value>
			/// The color of the line.
			/// </value>
			public string LineColor { get; set; }

			/// <summary>
			/// the value and representation of the attribute LineDistanceRatio
			/// </summary>
			/// <value>
			/// The line distance ratio.
			/// </value>
			public string LineDistanceRatio { get; set; }
		}

		/// <summary>
		/// Class RightLineProperty.
		/// </summary>
		public class RightLineProperty
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="RightLineProperty"/> class.
			/// </summary>
			public RightLineProperty()
			{
				this.Linetype = "Solid";
				this.LineColor = "White";
				this.LineDistanceRatio = "";
				this.length = 0;
				this.gap = 0;
			}

			/// <summary>
			/// Gets or sets the id.
			/// </summary>
			/// <value>The id.</value>
			public string id { get; set; }

			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			/// <value>The name.</value>
			public string name { get; set; }

			/// <summary>
			/// Gets or sets the texturename.
			/// </summary>
			/// <value>The texturename.</value>
			public string texturename { get; set; }

			/// <summary>
			/// Gets or sets the width.
			/// </summary>
			/// <value>The width.</value>
			public double width { get; set; }

			/// <summary>
			/// Gets or sets the gap.
			/// </summary>
			/// <value>The gap.</value>
			public double gap { get; set; }

			/// <summary>
			/// Gets or sets the length.
			/// </summary>
			/// <value>The length.</value>
			public double length { get; set; }

			/// <summary>
			/// Gets or sets the additional outer line property.
			/// </summary>
			/// <value>The additional outer line property.</value>
			public AdditionalOuterLineProperty additionalOuterLineProperty { get; set; }

			/// <summary>
			/// Gets or sets the index of the texture.
			/// </summary>
			/// <value>The index of the texture.</value>
			public Point textureIndex { get; set; }

			/// <summary>
			/// Gets or sets the texture rotation.
			/// </summary>
			/// <value>The texture rotation.</value>
			public int textureRotation { get; set; }

			/// <summary>
			/// Gets or sets the Linetype.
			/// </summary>
			/// <value>The Linetype.</value>
			public string Linetype { get; set; }

			/// <summary>
			/// Gets or sets the LineColor.
			/// </summary>
			/// <value>The LineColor.</value>
			public string LineColor { get; set; }

			/// <summary>
			/// Gets or sets the LineDistanceRatio.
			/// </summary>
			/// <value>The LineDistanceRatio.</value>
			public string LineDistanceRatio { get; set; }
		}

		/// <summary>
		/// Class Lane.
		/// </summary>
		public class Lane
		{
			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			/// <value>The name.</value>
			public string name { get; set; }

			/// <summary>
			/// Gets or sets the laneindex.
			/// </summary>
			/// <value>The laneindex.</value>
			public int laneindex { get; set; }

			/// <summary>
			/// Gets or sets the width.
			/// </summary>
			/// <value>The width.</value>
			public double width { get; set; }

			/// <summary>
			/// Gets or sets the outer line property.
			/// </summary>
			/// <value>The outer line property.</value>
			public OuterLineProperty outerLineProperty { get; set; }
		}

		/// <summary>
		/// Class OuterLineProperty.
		/// </summary>
		public class OuterLineProperty
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="OuterLineProperty"/> class.
			/// </summary>
			public OuterLineProperty()
			{
				this.Linetype = "Solid";
				this.LineColor = "White";
				this.LineDistanceRatio = "";
				// Outer lines default to a length of 1, while centre lines default to 0. After the
				// gap addition, a solid outer line with no gap has a repeat of 1.
				this.length = 1;
				this.gap = 0;
			}

			/// <summary>
			/// Gets or sets the id.
			/// </summary>
			/// <value>The id.</value>
			public string id { get; set; }

			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			/// <value>The name.</value>
			public string name { get; set; }

			/// <summary>
			/// Gets or sets the texturename.
			/// </summary>
			/// <value>The texturename.</value>
			public string texturename { get; set; }

			/// <summary>
			/// Gets or sets the width.
			/// </summary>
			/// <value>The width.</value>
			public double width { get; set; }

			/// <summary>
			/// Gets or sets the gap.
			/// </summary>
			/// <value>The gap.</value>
			public double gap { get; set; }

			/// <summary>
			/// Gets or sets the length.
			/// </summary>
			/// <value>The length.</value>
			public double length { get; set; }

			/// <summary>
			/// Gets or sets the index of the texture.
			/// </summary>
			/// <value>The index of the texture.</value>
			public Point textureIndex { get; set; }

			/// <summary>
			/// Gets or sets the texture rotation.
			/// </summary>
			/// <value>The texture rotation.</value>
			public int textureRotation { get; set; }

			/// <summary>
			/// Gets or sets the Linetype.
			/// </summary>
			/// <value>The Linetype.</value>
			public string Linetype { get; set; }

			/// <summary>
			/// Gets or sets the LineColor.
			/// </summary>
			/// <value>The LineColor.</value>
			public string LineColor { get; set; }

			/// <summary>
			/// Gets or sets the LineDistanceRatio.
			/// </summary>
			/// <value>The LineDistanceRatio.</value>
			public string LineDistanceRatio { get; set; }

			/// <summary>
			/// Gets or sets the additional outer line property.
			/// </summary>
			/// <value>The additional outer line property.</value>
			public AdditionalOuterLineProperty additionalOuterLineProperty { get; set; }
		}

		/// <summary>
		/// Class XmlRoadSegment.
		/// </summary>
		public class XmlRoadSegment
		{
			/// <summary>
			/// Gets or sets the type.
			/// </summary>
			/// <value>The type.</value>
			public string type { get; set; }

			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			/// <value>The name.</value>
			public string name { get; set; }

			/// <summary>
			/// Gets or sets the length.
			/// </summary>
			/// <value>The length.</value>
			public double length { get; set; }

			/// <summary>
			/// Gets or sets the radius.
			/// </summary>
			/// <value>The radius.</value>
			public double radius { get; set; }

			/// <summary>
			/// Gets or sets the angle.
			/// </summary>
			/// <value>The angle.</value>
			public double angle { get; set; }

			/// <summary>
			/// Gets or sets the start curve.
			/// </summary>
			/// <value>The start curve.</value>
			public double startCurve { get; set; }

			/// <summary>
			/// Gets or sets the end curve.
			/// </summary>
			/// <value>The end curve.</value>
			public double endCurve { get; set; }

			/// <summary>
			/// Gets or sets the string radius for INF radious.
			/// </summary>
			/// <value>The radius.</value>
			public string sradius { get; set; }

			/// <summary>
			/// Gets or sets String isinfinte.
			/// </summary>
			/// <value>The isinfinite flag.</value>
			public string isinfinite { get; set; }

			/// <summary>
			/// Gets or sets the spline parameter A.
			/// </summary>
			/// <value>The a.</value>
			public double[] A { get; set; }

			/// <summary>
			/// Gets or sets the spline parameter B.
			/// </summary>
			/// <value>The b.</value>
			public double[] B { get; set; }

			/// <summary>
			/// Gets or sets the spline parameter C.
			/// </summary>
			/// <value>The c.</value>
			public double[] C { get; set; }

			/// <summary>
			/// Gets or sets the spline parameter D.
			/// </summary>
			/// <value>The d.</value>
			public double[] D { get; set; }

			/// <summary>
			/// Gets or sets the relative end vector.
			/// </summary>
			/// <value>The relative end vector.</value>
			public double[] relativeEndVector { get; set; }
		}

		/// <summary>
		/// Class StartParameter.
		/// </summary>
		public class StartParameter
		{
			/// <summary>
			/// Gets or sets the X.
			/// </summary>
			/// <value>The X.</value>
			public string X { get; set; }

			/// <summary>
			/// Gets or sets the Y.
			/// </summary>
			/// <value>The Y.</value>
			public string Y { get; set; }

			/// <summary>
			/// Gets or sets the tangent.
			/// </summary>
			/// <value>The tangent.</value>
			public string Tangent { get; set; }
		}

		/// <summary>
		/// Class XmlEnvironmentSection.
		/// </summary>
		public class XmlEnvironmentSection
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="XmlEnvironmentSection"/> class.
			/// </summary>
			public XmlEnvironmentSection()
			{
				this.name = "";
				this.length = 0.0;
				// -1 stands for a height that was not given, because a Height element overwrites
				// it.
				this.height = -1.0;
				this.margin = 0.0;
				this.type = "";
				this.downtoground = true;
			}

			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			/// <value>The name.</value>
			public string name { get; set; }

			/// <summary>
			/// Gets or sets the length.
			/// </summary>
			/// <value>The length.</value>
			public double length { get; set; }

			/// <summary>
			/// Gets or sets a value indicating whether [downtoground].
			/// </summary>
			/// <value>
			///   <c>true</c> if [downtoground]; otherwise, <c>false</c>.
			/// </value>
			public bool downtoground { get; set; }

			/// <summary>
			/// Gets or sets the height.
			/// </summary>
			/// <value>The height.</value>
			public double height { get; set; }

			/// <summary>
			/// Gets or sets the margin.
			/// </summary>
			/// <value>The margin.</value>
			public double margin { get; set; }

			/// <summary>
			/// Gets or sets the type.
			/// </summary>
			/// <value>The type.</value>
			public string type { get; set; }
		}

		/// <summary>
		/// Class xmlSurfaceConditionMaps .
		/// </summary>
		public class xmlSurfaceConditionMaps
		{
			/// <summary>
			/// Gets or sets the name.
			/// </summary>
			/// <value>The name.</value>
			public string name { get; set; }

			/// <summary>
			/// Gets or sets the X.
			/// </summary>
			/// <value>The X.</value>
			public double X { get; set; }

			/// <summary>
			/// Gets or sets the Y.
			/// </summary>
			/// <value>The Y.</value>
			public double Y { get; set; }

			/// <summary>
			/// Gets or sets the length.
			/// </summary>
			/// <value>The length.</value>
			public double length { get; set; }

			/// <summary>
			/// Gets or sets the width.
			/// </summary>
			/// <value>The width.</value>
			public double width { get; set; }

			/// <summary>
			/// Gets or sets the index x.
			/// </summary>
			/// <value>The index x.</value>
			public int textureIndexX { get; set; }

			/// <summary>
			/// Gets or sets the index y.
			/// </summary>
			/// <value>The index y.</value>
			public int textureIndexY { get; set; }

			/// <summary>
			/// Gets or sets the TireParameter.
			/// </summary>
			/// <value>The TireParameter.</value>
			public string Tireparameter { get; set; }
		}
	}
}
