/*
 * Loads a course file of comma-separated points into shared course, marker, TOP and LDP data,
 * decodes one binary GPS record into a gpsDataStruct, and turns coordinate text into degrees.
 * ReadCourseExecute first resets every shared array, flag, series and label. It then parses the
 * lines, calls fillCourseSeries, computes gate end points p1/p2 from course and gpsTo, and calls
 * fillMarkerSeries last. decodeGPS reads and updates the shared Over220 field, so the speed it
 * decodes depends on earlier records.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Text;
using System.Timers;
using System.Windows.Forms;

using Steema.TeeChart;
using Steema.TeeChart.Styles;
using ComponentFactory.Krypton.Toolkit;


#endregion

#pragma warning disable 168,169,219,414

namespace MileNor
{
	public partial class AirObserverMain : KryptonForm
	{
		#region Private Functions

		/// <summary>
		/// Every line needs at least five fields: latitude, longitude, a third number, an optional
		/// R/L turn letter followed by a length in NM, and a name. Any field after the fifth is
		/// ignored.
		/// </summary>
		private void ReadCourseExecute(string filePath)
		{			
			FileInfo mf = new FileInfo(filePath);
			FileStream fs = mf.OpenRead();
			StreamReader sr = new StreamReader(fs);

			List<string> ReadList = new List<string>();

			int coursePointCntr = 0;
			int markerPointCntr = 0;

			string[] arrayStr;

			bool parsed = false;			
			
			dataCourseStruct d = new dataCourseStruct();

			resultsListView.Items.Clear();
			
			gpsSeries.Clear();
			courseSeries.Clear();
			markerSeries.Clear();

			append1.Clear();
			append2.Clear();
			append3.Clear();
			append4.Clear();
			append5.Clear();			

			// Replacing every slot with a zeroed struct leaves used at 0 past the last loaded
			// point, and the gate loop below stops at the first such slot.
			for (int j = 0; j < MAX_SIZE_DATA; j++) GPSData[j] = new gpsDataStruct(0);
			for (int j = 0; j < MAX_SIZE_COURSE; j++) COURSEData[j] = new dataCourseStruct(0);
			for (int j = 0; j < MAX_SIZE_COURSE; j++) SEGMENTData[j] = new dataSegmentStruct(0);
			for (int j = 0; j < MAX_SIZE_COURSE; j++) MARKERData[j] = new dataCourseStruct(0);
			
			COURSE_LOADED = false;
			FLIGHT_LOG_LOADED = false;
			
			numPoints = 0;
			
			latitudeLabel.Text = " ";
			longitudeLabel.Text = " ";
			altitudeLabel.Text = " ";
			timeLabel.Text = " ";
			dateLabel.Text = " ";
			speedLabel.Text = " ";
			trackLabel.Text = " ";
			pntNrLabel.Text = " ";

			TOPFound = 0;
			LDPFound = 0;	
			FoundISP = 0;
			FoundIFP = 0;			

			// The whole file is read before parsing. A read error is shown in a message box and
			// reading goes on.
			while (!sr.EndOfStream)
			{
				try
				{
					ReadList.Add(sr.ReadLine());
				}
				catch (Exception e)
				{
					MessageBox.Show(this, e.Message, e.Source);
				}
			}

			fs.Close();
			sr.Close();

			// Parsing stops early once either the course array or the marker array holds
			// MAX_SIZE_COURSE entries.
			for (int i = 0; (i < ReadList.Count) && (coursePointCntr < MAX_SIZE_COURSE) && (markerPointCntr < MAX_SIZE_COURSE); i++) 
			{
				string st = ReadList[i];			
				arrayStr = st.Split(new[] {','});			
				if (arrayStr.Length >= 5)
				{			
					d.gps.latitude = gpsStringCoordinateToDouble(arrayStr[0]);
					d.gps.longitude = gpsStringCoordinateToDouble(arrayStr[1]);

					double tempDouble = 0;
					parsed = double.TryParse(arrayStr[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempDouble);
					
					if (parsed)
					{
						d.gps.altitude = tempDouble; // in meters
					}
					else
					{
						d.gps.altitude = 0;
					}

					// "R0.5" gives RIGHT and 0.5, "L2" gives LEFT and 2, and "0.5" gives BOTH with
					// the whole field parsed. An empty or unparsable field gives length 0, which
					// makes the point a marker.
					if (arrayStr[3]!="")
					{
						if (arrayStr[3][0] == 'R') d.turnDirection = Turn_Direction.RIGHT;
						else if (arrayStr[3][0] == 'L') d.turnDirection = Turn_Direction.LEFT;
						else  d.turnDirection = Turn_Direction.BOTH;

						if (d.turnDirection == Turn_Direction.BOTH) 
							parsed = double.TryParse(arrayStr[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempDouble); // in NM
						else 
							parsed = double.TryParse(arrayStr[3].Substring(1), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempDouble);
					}
					else parsed = false;
					
					if (parsed)
					{
						d.length = tempDouble; // in NM
					}
					else
					{
						d.length = 0;
					}
					
					d.name = arrayStr[4];
					
					// Only points with a positive length become gates. Zero-length points go to
					// the marker list.
					if (d.length > 0)
					{						
						if (d.name.Contains("TOP"))
						{
							TOPFound = 1;
																					
							TOPData.gps.latitude = d.gps.latitude;
							TOPData.gps.longitude = d.gps.longitude;
							TOPData.gps.altitude = 0;
							
							TOPData.length = d.length;							
							// For TOP and LDP the third field is kept as the gate direction in
							// degrees rather than as an altitude, and the altitude is stored as 0.
							TOPData.direction = d.gps.altitude;
							
							TOPData.name = d.name;							
						}
						else if (d.name.Contains("LDP"))
						{
							LDPFound = 1;
																				
							LDPData.gps.latitude = d.gps.latitude;
							LDPData.gps.longitude = d.gps.longitude;
							LDPData.gps.altitude = 0;
							
							LDPData.length = d.length;							
							LDPData.direction = d.gps.altitude;
							
							LDPData.name = d.name;							
						}
						else
						{							
							d.used = 1;
							d.valueIndex = 0;

							// These remember the course index of the last point whose name
							// contains ISP or IFP. Without one they stay 0.
							if (d.name.Contains("ISP")) FoundISP = coursePointCntr;
							if (d.name.Contains("IFP")) FoundIFP = coursePointCntr;
							
							COURSEData[coursePointCntr] = d;
							coursePointCntr++;
						}
					}
					else
					{
						d.used = 1;
						d.valueIndex = 0;

						MARKERData[markerPointCntr] = d;
						markerPointCntr++;
					}						
				}
			}

			coursePoints = coursePointCntr;
			markerPoints = markerPointCntr;

			fillCourseSeries();

			tChart1.Header.Lines[0] = "Course-> " + courseFilePath;
			tChart1.Header.Lines[1] = "No Track Loaded";
			
			COURSE_LOADED = true;

			wgs84Struct c1, c2;

			c1 = new wgs84Struct();
			c2 = new wgs84Struct();

			int checkIndex, checkNext;

			double courseFrom;

			// Point 0 and the ISP point take the bearing towards the next point. Every other point
			// takes the bearing from the previous point to itself, so the gate lies across the
			// inbound leg.
			for (int i = 0; i < MAX_SIZE_COURSE && COURSEData[i].used > 0; i++)
			{
				if (i == 0 || i == FoundISP)
				{
					checkIndex = i;
					checkNext = i+1;
				}
				else
				{
					checkIndex = i-1;
					checkNext = i;
				}
				
				courseFrom = course(COURSEData[checkIndex].gps, COURSEData[checkNext].gps);
				
				// The gate end points lie length NM to each side, perpendicular to the bearing.
				// For example, a bearing of 30 puts p1 at 120 and p2 at -60.
				gpsTo(ref c1, COURSEData[i].gps, courseFrom + 90, COURSEData[i].length);
				gpsTo(ref c2, COURSEData[i].gps, courseFrom - 90, COURSEData[i].length);
				
				COURSEData[i].p1.latitude = c1.latitude;
				COURSEData[i].p1.longitude = c1.longitude;
				COURSEData[i].p1.altitude = COURSEData[i].gps.altitude;
				
				COURSEData[i].p2.latitude = c2.latitude;
				COURSEData[i].p2.longitude = c2.longitude;
				COURSEData[i].p2.altitude = COURSEData[i].gps.altitude;
			}
			
			
			if (TOPFound > 0)
			{
				// TOP and LDP use the direction read from the file instead of a bearing computed
				// between points.
				courseFrom = TOPData.direction;
				
				gpsTo(ref c1, TOPData.gps, courseFrom + 90, TOPData.length);
				gpsTo(ref c2, TOPData.gps, courseFrom - 90, TOPData.length);
				
				TOPData.p1.latitude = c1.latitude;
				TOPData.p1.longitude = c1.longitude;
				TOPData.p1.altitude = TOPData.gps.altitude;
				
				TOPData.p2.latitude = c2.latitude;
				TOPData.p2.longitude = c2.longitude;
				TOPData.p2.altitude = TOPData.gps.altitude;
			}
			
			if (LDPFound > 0)
			{
				courseFrom = LDPData.direction;
				
				gpsTo(ref c1, LDPData.gps, courseFrom + 90, LDPData.length);
				gpsTo(ref c2, LDPData.gps, courseFrom - 90, LDPData.length);
				
				LDPData.p1.latitude = c1.latitude;
				LDPData.p1.longitude = c1.longitude;
				LDPData.p1.altitude = LDPData.gps.altitude;
				
				LDPData.p2.latitude = c2.latitude;
				LDPData.p2.longitude = c2.longitude;
				LDPData.p2.altitude = LDPData.gps.altitude;
			}
			
			fillMarkerSeries();			
		}
		
		
		
		/// <summary>
		/// Returns 0 on success and -1 on a checksum, range or parse failure, or on any exception,
		/// such as a buffer shorter than 18 bytes. Fields of d may already be overwritten when -1
		/// is returned.
		/// </summary>
		private int decodeGPS(byte[] buf, ref gpsDataStruct d)
		{
			try
			{
				byte checkSum = 0;
				
				// Bytes 0 to 17 must XOR to zero, so the last byte acts as the check byte for the
				// others.
				for (int i = 0; i < 18; i++)
				{
					checkSum = (byte)(checkSum ^ buf[i]);
				}
				
				if (checkSum != 0) 
				{
					return -1;	
				}
							
				// The top 7 bits of buf[0] hold years since 1980. The month joins the low bit of
				// buf[0] with the top 3 bits of buf[1], and the day is the low 5 bits of buf[1].
				// For example, 0x59,0x25 decodes to year 2024, month 8+1=9, day 5.
				d.year = (buf[0] >> 1) + 1980;
				
				d.month = (byte)(((buf[0]&0x01)*8)+((buf[1]&0xE0)>>5));
				
				d.day = (byte)(buf[1]&0x1F);
				
				if (d.month < 1 || d.month > 12) 
				{
					return -1;	
				}
				
				if (d.day == 0) 
				{
					return -1;
				}
				
				// Seconds of the day are stored as five BCD digits: the low nibble of buf[2], then
				// buf[3] and buf[4]. For example, 45296 gives 12:34:56. Values up to 99999 are
				// possible, so the modulo wraps them into one day.
				Int64 TOW = 
					(buf[2]&0xF) * 10000 + 
					((buf[3]&0xF0) >> 4) * 1000 + 
					(buf[3]&0xF) * 100 + 
					((buf[4]&0xF0) >> 4) * 10 + 
					(buf[4]&0xF);

				TOW %= 86400;

		        if (TOW < 0) //just to be safe
		        {
		        	TOW *= -1;
		        }

				d.hour = (byte)(TOW / 3600);
				TOW -= d.hour * 3600;
				d.minute = (byte)(TOW / 60);
				d.second = (byte)(TOW % 60);

				int goOut = 0;

				if (d.hour>23 || d.minute>59 || d.second>59 || d.hour<0 || d.minute<0 || d.second<0) 
				{
					goOut++;					
				}
				
				if (d.year < 0 || d.month < 1 || d.month > 12 || d.day < 1 || d.day > 31 ) 
				{
					goOut++;					
				}
				
				if (goOut>0) 
				{
					return -1;
				}

				// The decoded time is taken as UTC and converted to local time. An impossible date
				// such as 30 February throws and ends in -1.
				DateTime utcGPSTime = new DateTime(d.year,d.month,d.day,d.hour, d.minute, d.second);
				DateTime localGPSTime = utcGPSTime.ToLocalTime();
				
				d.year = localGPSTime.Year;
				d.month = (byte)localGPSTime.Month;
				d.day = (byte)localGPSTime.Day;				
				d.hour = (byte)localGPSTime.Hour;
				d.minute = (byte)localGPSTime.Minute;
				d.second = (byte)localGPSTime.Second;

				// Latitude digits are rebuilt as sign plus "DD.DDDDD" text. OR-ing a nibble with
				// 0x30 gives its ASCII digit. The array must hold at least 11 bytes, because
				// longitude writes index 10.
				byte[] coordinateBytes = new byte[COORDINATE_TEXT_SIZE];
				
				if ((buf[5]&0xF0) > 0) 
					coordinateBytes[0] = 0x2B; //+
				else 
					coordinateBytes[0] = 0x2D; //-
				
				coordinateBytes[1] = (byte)((buf[5]&0xF) | 0x30); 
				coordinateBytes[2] = (byte)(((buf[6]&0xF0)>>4) | 0x30);
				coordinateBytes[3] = 0x2E; // .
				coordinateBytes[4] = (byte)((buf[6]&0x0F) | 0x30);
				coordinateBytes[5] = (byte)(((buf[7]&0xF0)>>4) | 0x30);
				coordinateBytes[6] = (byte)((buf[7]&0x0F) | 0x30);
				coordinateBytes[7] = (byte)(((buf[8]&0xF0) >> 4) | 0x30);
				coordinateBytes[8] = (byte)((buf[8]&0x0F) | 0x30);
				coordinateBytes[9] = 0x00;

				string latitudeText = System.Text.Encoding.ASCII.GetString(coordinateBytes);
				latitudeText = latitudeText.Replace("\0", string.Empty).Trim();

				d.gps.latitude = Convert.ToDouble(latitudeText, CultureInfo.InvariantCulture);
				// An exact 0 is treated as no fix.
				if (d.gps.latitude == 0) 
				{
					return -1;
				}
				
				// Longitude has three integer digits and five decimals. The last decimal is the
				// high nibble of buf[13], whose low nibble carries the inputs.
				if ((buf[9]&0xF0) > 0) 
					coordinateBytes[0] = 0x2B; //+
				else 
					coordinateBytes[0] = 0x2D; //-
				
				coordinateBytes[1] = (byte)((buf[9]&0x0F)| 0x30); 
				coordinateBytes[2] = (byte)(((buf[10]&0xF0)>>4) | 0x30);
				coordinateBytes[3] = (byte)((buf[10]&0x0F) | 0x30);
				coordinateBytes[4] = 0x2E; // .
				coordinateBytes[5] = (byte)(((buf[11]&0xF0)>>4) | 0x30);
				coordinateBytes[6] = (byte)((buf[11]&0x0F) | 0x30);
				coordinateBytes[7] = (byte)(((buf[12]&0xF0) >> 4) | 0x30);
				coordinateBytes[8] = (byte)((buf[12]&0x0F) | 0x30);
				coordinateBytes[9] = (byte)(((buf[13]&0xF0) >> 4) | 0x30);
				coordinateBytes[10] = 0x00;

				string longitudeText = System.Text.Encoding.ASCII.GetString(coordinateBytes);
				longitudeText = longitudeText.Replace("\0", string.Empty).Trim();
				
				d.gps.longitude = Convert.ToDouble(longitudeText, CultureInfo.InvariantCulture);
				if (d.gps.longitude == 0) return -1;
				
				// Over220 latches once a raw speed of 220 or more is seen. After that, values
				// below 128 count as wrapped, so 230 followed by 10 reads as 266. A value from 128
				// to 219 clears the latch.
				int s = buf[14]; 
				
				if (s >= 220) Over220 = 1; 
				else if (s >= 128) Over220 = 0;
                        
                if (s < 128 && Over220 == 1) s = s + 256; 
                        
                // AGRI_OBS set to 1 scales the raw speed by 1.602, otherwise by 0.86842.
                if (AGRI_OBS == 1) 
                	d.speed = (int)(s * 1.602); 
                else 
                	d.speed = (int)(s * 0.86842); 
                
				// The low nibble of buf[13] is inverted, so 0xA becomes 0x5.
				d.eInputs = (byte)(~(buf[13] & 0x0F) & 0x0F);
				
				// Altitude is a big-endian signed 16-bit value at bytes 15 to 16. The bytes are
				// swapped for BitConverter on a little-endian host and swapped back so the
				// caller's buffer is unchanged.
				Array.Reverse(buf, 15, 2);
				d.gps.altitude = BitConverter.ToInt16(buf, 15);
				Array.Reverse(buf, 15, 2);
				
				d.dop = (byte)((buf[2]&0xF0) >> 4);
			
			    if (d.gps.latitude > 90 || d.gps.latitude < -90) return -1; 
				
			    if (d.gps.longitude > 180 || d.gps.longitude < -180) return -1; 
			    
			    DateTime t = DateTime.Now;
			    
			    // Records dated before 2000 or after the current local year are rejected.
			    if (d.year < 2000 || d.year > t.Year) return -1; 
				
		        return 0;     
			}
			catch (Exception err)
			{
				return -1;
			}
		}

		/// <summary>
		/// Text with one dot is read as decimal degrees, and text with two dots as degrees, whole
		/// minutes and decimal minutes. For example, "47.30.5" gives 47 + 30.5/60 = 47.50833. Empty
		/// text, other dot counts and parse errors all return 0.
		/// </summary>
		private double gpsStringCoordinateToDouble(string coordinate)
		{	
			double val = 0;
			int dotCntr = 0;
			List<int> dotIndex = new List<int>();

			byte[] chars = Encoding.ASCII.GetBytes(coordinate);

			try
			{
				if (coordinate == "") return 0;
				
				for (int i = 0; i < chars.Length; i++)
				{
					if (chars[i] == '.')
					{
						dotCntr++;
						dotIndex.Add(i);
					}
				}

				if (dotCntr == 1)
				{
					val = Convert.ToDouble(coordinate, CultureInfo.InvariantCulture);
				}
				else if (dotCntr == 2)
				{
					string[] strArray = coordinate.Split('.');
		
		            string strHelp2 = strArray[1] + "." + strArray[2];
		            
		            val = Convert.ToDouble(strArray[0], CultureInfo.InvariantCulture);
		            
		            double doubleHelp = Convert.ToDouble(strHelp2, CultureInfo.InvariantCulture);

		            // The sign is checked on the text because "-0.30.0" parses its degree part as
		            // 0. Testing val alone would then yield +0.5 instead of -0.5.
		            if (strArray[0].StartsWith("-"))
		            {
						val -= doubleHelp / 60;				
		            }
		            else if (val < 0)
		            {
						val -= doubleHelp / 60;    
		            }
		            else
		            {
						val += doubleHelp / 60;
		            }
				}
			}
			catch (Exception ex)
			{
				val = 0;
			}
			
			return val;			
		}
		#endregion
	}
}
