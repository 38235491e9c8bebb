/*
 * Models one keyed-text state record whose properties raise change notifications. Each property is
 * backed by a protected field of the same name, and its setter stores the value and calls
 * NotifyPropertyChanged with its own name only when the new value differs. The numbered KeyData
 * slots hold strings, decimals, doubles and dates; their indices are not contiguous, and some
 * indices exist with several types. No setter validates, trims, rounds or converts, and no
 * property reads or updates another, so values can be assigned in any order. NotifyPropertyChanged
 * is called before each setter returns, so the calls follow assignment order.
 */
using System;
using System.ComponentModel;
using VelvoVex.Data;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using MySqlConnector;

#pragma warning disable CS8073 // The result of the expression is always the same since a value of this type is never equal to 'null'
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'XXX' is unsupported on: 'ios', 'maccatalyst', 'tvos'

#nullable enable

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Represents object that's mapping the table "rd_state_keyed_text" or view "v_rd_state_keyed_text". The properties are the view/columns of the representing table.
    /// </summary>
    public partial class RdStateKeyedText : INotifyPropertyChanged
	{
		#region "Properties"
		/// <summary>
		/// Every property below follows one pattern. The setter compares the new value with the
		/// stored one. Only when they differ does it store the new value and then raise the change
		/// notification under the property's own name. Assigning the same value again raises
		/// nothing. The name string must match the property name exactly, because listeners match
		/// on it, so a rename has to change both.
		/// </summary>
		protected string compCode;

		public string CompCode
		{
			// Before any assignment the getter returns the field's default, null, even though
			// nullable annotations are enabled for this file.
			get { return this.compCode; }
			set
			{ 
				// String comparison here is ordinal and case-sensitive. Replacing "ABC" with "abc"
				// counts as a change and notifies, and so does going from null to an empty string.
				if (this.compCode != value)
				{
					// The value is stored before the notification goes out, so a handler that
					// reads CompCode sees the new value.
					this.compCode = value;
					// The notification goes out only after the field has changed. If a handler
					// assigns CompCode again, the setter runs again and notifies only if that
					// value differs.
					this.NotifyPropertyChanged("CompCode");
				}
			}
		}

		/// <summary>
		/// Because the field is protected, a derived class that writes vehCode directly changes the
		/// value with neither the comparison nor any notification.
		/// </summary>
		protected string vehCode;

		public string VehCode
		{
			get { return this.vehCode; }
			set
			{ 
				// Setting VehCode to null over a stored code notifies once. A second null
				// assignment finds null equal to null and stays silent.
				if (this.vehCode != value)
				{
					this.vehCode = value;
					this.NotifyPropertyChanged("VehCode");
				}
			}
		}

		protected string dataStream;

		/// <summary>
		/// Whitespace is not trimmed, so replacing "A1" with "A1 " counts as a change and notifies.
		/// </summary>
		public string DataStream
		{
			get { return this.dataStream; }
			set
			{ 
				if (this.dataStream != value)
				{
					this.dataStream = value;
					this.NotifyPropertyChanged("DataStream");
				}
			}
		}

		protected string createdByService;

		/// <summary>
		/// CreatedByService has no link to CreatedT, and setting one never sets the other.
		/// </summary>
		public string CreatedByService
		{
			get { return this.createdByService; }
			set
			{ 
				if (this.createdByService != value)
				{
					this.createdByService = value;
					this.NotifyPropertyChanged("CreatedByService");
				}
			}
		}

		/// <summary>
		/// Unlike VehTm, CreatedT is not nullable. An instance that was never set holds
		/// DateTime.MinValue, and the comparison treats that as a real value.
		/// </summary>
		protected DateTime createdT;

		public DateTime CreatedT
		{
			get { return this.createdT; }
			// While the field still holds DateTime.MinValue, assigning DateTime.MinValue raises
			// nothing.
			set
			{ 
				// DateTime equality compares ticks and ignores Kind. Assigning the same instant
				// with a different Kind (Utc versus Local) is treated as no change, and the old
				// Kind is kept.
				if (this.createdT != value)
				{
					this.createdT = value;
					this.NotifyPropertyChanged("CreatedT");
				}
			}
		}

		protected DateTime? vehTm;

		public DateTime? VehTm
		{
			get { return this.vehTm; }
			set
			{ 
				// For nullable values, null against any value is a change, and null against null
				// is not.
				if (this.vehTm != value)
				{
					this.vehTm = value;
					// VehTm and CreatedT are separate fields, so setting one leaves the other and
					// its notification untouched.
					this.NotifyPropertyChanged("VehTm");
				}
			}
		}

		/// <summary>
		/// The numbered KeyData properties are independent of each other. KeyData0_code,
		/// KeyData0_numeric, KeyData0_datetime and KeyData0_string each have their own field, so
		/// sharing an index never means sharing storage.
		/// </summary>
		protected string keyData0_code;

		public string KeyData0_code
		{
			get { return this.keyData0_code; }
			set
			{ 
				if (this.keyData0_code != value)
				{
					this.keyData0_code = value;
					this.NotifyPropertyChanged("KeyData0_code");
				}
			}
		}

		protected decimal? keyData1_numeric;

		/// <summary>
		/// Index 1 appears as KeyData1_numeric, KeyData1_code, KeyData1_string and KeyData1_double,
		/// and each is read and written separately.
		/// </summary>
		public decimal? KeyData1_numeric
		{
			get { return this.keyData1_numeric; }
			set
			{ 
				// Decimal equality ignores scale: 1.0 and 1.00 compare equal. Assigning 1.00 over
				// a stored 1.0 keeps 1.0 and raises no notification.
				if (this.keyData1_numeric != value)
				{
					this.keyData1_numeric = value;
					// Because a change of scale alone is ignored, the stored value keeps the scale
					// of the last assignment that really changed the number.
					this.NotifyPropertyChanged("KeyData1_numeric");
				}
			}
		}

		protected string keyData2_code;

		public string KeyData2_code
		{
			// Index 2 likewise has _code, _numeric and _double forms, each with its own storage.
			get { return this.keyData2_code; }
			set
			{ 
				if (this.keyData2_code != value)
				{
					this.keyData2_code = value;
					this.NotifyPropertyChanged("KeyData2_code");
				}
			}
		}

		protected DateTime? keyData3_datetime;

		public DateTime? KeyData3_datetime
		{
			// Index 3 has _datetime, _numeric and _double forms, each null until it is set.
			get { return this.keyData3_datetime; }
			set
			{ 
				if (this.keyData3_datetime != value)
				{
					this.keyData3_datetime = value;
					this.NotifyPropertyChanged("KeyData3_datetime");
				}
			}
		}

		protected decimal? keyData16_num9d2;

		/// <summary>
		/// No rounding or scale limit is applied, so 1.234 is stored and returned as 1.234.
		/// </summary>
		public decimal? KeyData16_num9d2
		{
			get { return this.keyData16_num9d2; }
			set
			{ 
				if (this.keyData16_num9d2 != value)
				{
					this.keyData16_num9d2 = value;
					this.NotifyPropertyChanged("KeyData16_num9d2");
				}
			}
		}

		protected decimal? keyData17_num9d2;

		public decimal? KeyData17_num9d2
		{
			// Assigning 5, then 5, then 6 notifies twice: once for 5, which differs from null, and
			// once for 6.
			get { return this.keyData17_num9d2; }
			set
			{ 
				if (this.keyData17_num9d2 != value)
				{
					this.keyData17_num9d2 = value;
					this.NotifyPropertyChanged("KeyData17_num9d2");
				}
			}
		}

		protected decimal? keyData18_num9d2;

		public decimal? KeyData18_num9d2
		{
			get { return this.keyData18_num9d2; }
			set
			{ 
				if (this.keyData18_num9d2 != value)
				{
					this.keyData18_num9d2 = value;
					this.NotifyPropertyChanged("KeyData18_num9d2");
				}
			}
		}

		protected decimal? keyData19_num9d2;

		public decimal? KeyData19_num9d2
		{
			get { return this.keyData19_num9d2; }
			set
			{ 
				if (this.keyData19_num9d2 != value)
				{
					this.keyData19_num9d2 = value;
					this.NotifyPropertyChanged("KeyData19_num9d2");
				}
			}
		}

		protected DateTime? keyData20_datetime;

		public DateTime? KeyData20_datetime
		{
			// The full value is compared, including seconds and fractions, so a time that differs
			// by one tick counts as a change.
			get { return this.keyData20_datetime; }
			set
			{ 
				if (this.keyData20_datetime != value)
				{
					this.keyData20_datetime = value;
					this.NotifyPropertyChanged("KeyData20_datetime");
				}
			}
		}

		protected DateTime? keyData5_datetime;

		public DateTime? KeyData5_datetime
		{
			// Index 5 also exists as KeyData5_decimal, which this setter leaves untouched.
			get { return this.keyData5_datetime; }
			set
			{ 
				if (this.keyData5_datetime != value)
				{
					this.keyData5_datetime = value;
					this.NotifyPropertyChanged("KeyData5_datetime");
				}
			}
		}

		protected DateTime? keyData6_datetime;

		public DateTime? KeyData6_datetime
		{
			// Index 6 has three separate forms: this one, KeyData6_string and KeyData6_num9d2.
			get { return this.keyData6_datetime; }
			set
			{ 
				if (this.keyData6_datetime != value)
				{
					this.keyData6_datetime = value;
					this.NotifyPropertyChanged("KeyData6_datetime");
				}
			}
		}

		protected decimal? keyData7_lat8;

		public decimal? KeyData7_lat8
		{
			// No range check is made. Any decimal, including negatives or values above 1000, is
			// stored as given.
			get { return this.keyData7_lat8; }
			set
			{ 
				if (this.keyData7_lat8 != value)
				{
					this.keyData7_lat8 = value;
					this.NotifyPropertyChanged("KeyData7_lat8");
				}
			}
		}

		protected decimal? keyData8_lat8;

		public decimal? KeyData8_lat8
		{
			// Index 8 also exists as KeyData8_string, which has its own field.
			get { return this.keyData8_lat8; }
			set
			{ 
				if (this.keyData8_lat8 != value)
				{
					this.keyData8_lat8 = value;
					this.NotifyPropertyChanged("KeyData8_lat8");
				}
			}
		}

		protected decimal? keyData9_lat8;

		public decimal? KeyData9_lat8
		{
			get { return this.keyData9_lat8; }
			set
			{ 
				if (this.keyData9_lat8 != value)
				{
					this.keyData9_lat8 = value;
					this.NotifyPropertyChanged("KeyData9_lat8");
				}
			}
		}

		protected decimal? keyData10_lon8;

		public decimal? KeyData10_lon8
		{
			// Like the lat8 slots, the three lon8 slots accept any decimal and compare by exact
			// value.
			get { return this.keyData10_lon8; }
			set
			{ 
				if (this.keyData10_lon8 != value)
				{
					this.keyData10_lon8 = value;
					this.NotifyPropertyChanged("KeyData10_lon8");
				}
			}
		}

		protected decimal? keyData11_lon8;

		public decimal? KeyData11_lon8
		{
			// The six lat8 and lon8 slots, 7 to 12, share no code, and each setter checks only its
			// own field.
			get { return this.keyData11_lon8; }
			set
			{ 
				if (this.keyData11_lon8 != value)
				{
					this.keyData11_lon8 = value;
					this.NotifyPropertyChanged("KeyData11_lon8");
				}
			}
		}

		protected decimal? keyData12_lon8;

		public decimal? KeyData12_lon8
		{
			get { return this.keyData12_lon8; }
			set
			{ 
				if (this.keyData12_lon8 != value)
				{
					this.keyData12_lon8 = value;
					this.NotifyPropertyChanged("KeyData12_lon8");
				}
			}
		}

		protected decimal? keyData13_mode_drive_minutes;

		public decimal? KeyData13_mode_drive_minutes
		{
			// Fractional values such as 12.5 are kept, because nothing rounds them to whole
			// numbers.
			get { return this.keyData13_mode_drive_minutes; }
			set
			{ 
				if (this.keyData13_mode_drive_minutes != value)
				{
					this.keyData13_mode_drive_minutes = value;
					this.NotifyPropertyChanged("KeyData13_mode_drive_minutes");
				}
			}
		}

		protected decimal? keyData14_mode_work_minutes;

		public decimal? KeyData14_mode_work_minutes
		{
			// The drive, work and rest slots are not summed or checked against each other, so
			// their total may take any value.
			get { return this.keyData14_mode_work_minutes; }
			set
			{ 
				if (this.keyData14_mode_work_minutes != value)
				{
					this.keyData14_mode_work_minutes = value;
					this.NotifyPropertyChanged("KeyData14_mode_work_minutes");
				}
			}
		}

		protected decimal? keyData15_mode_rest_minutes;

		public decimal? KeyData15_mode_rest_minutes
		{
			get { return this.keyData15_mode_rest_minutes; }
			set
			{ 
				// Negative values pass unchanged, because no check keeps this slot at zero or
				// above.
				if (this.keyData15_mode_rest_minutes != value)
				{
					this.keyData15_mode_rest_minutes = value;
					this.NotifyPropertyChanged("KeyData15_mode_rest_minutes");
				}
			}
		}

		protected decimal? keyData32_amount9d2;

		public decimal? KeyData32_amount9d2
		{
			// Negative amounts are accepted and stored unchanged.
			get { return this.keyData32_amount9d2; }
			set
			{ 
				if (this.keyData32_amount9d2 != value)
				{
					this.keyData32_amount9d2 = value;
					this.NotifyPropertyChanged("KeyData32_amount9d2");
				}
			}
		}

		protected string keyData1_code;

		public string KeyData1_code
		{
			// Declarations do not follow index order, and KeyData1_code sits after
			// KeyData32_amount9d2, so locate a slot by its name.
			get { return this.keyData1_code; }
			set
			{ 
				if (this.keyData1_code != value)
				{
					this.keyData1_code = value;
					this.NotifyPropertyChanged("KeyData1_code");
				}
			}
		}

		protected decimal? keyData0_numeric;

		public decimal? KeyData0_numeric
		{
			// A value of 0 is distinct from null, so assigning 0 to an unset slot notifies.
			get { return this.keyData0_numeric; }
			set
			{ 
				if (this.keyData0_numeric != value)
				{
					this.keyData0_numeric = value;
					this.NotifyPropertyChanged("KeyData0_numeric");
				}
			}
		}

		protected decimal? keyData4_numeric;

		public decimal? KeyData4_numeric
		{
			get { return this.keyData4_numeric; }
			set
			{ 
				if (this.keyData4_numeric != value)
				{
					this.keyData4_numeric = value;
					this.NotifyPropertyChanged("KeyData4_numeric");
				}
			}
		}

		protected decimal? keyData2_numeric;

		public decimal? KeyData2_numeric
		{
			get { return this.keyData2_numeric; }
			set
			{ 
				if (this.keyData2_numeric != value)
				{
					this.keyData2_numeric = value;
					this.NotifyPropertyChanged("KeyData2_numeric");
				}
			}
		}

		protected decimal? keyData21_decimal;

		public decimal? KeyData21_decimal
		{
			// The _decimal, _numeric and _num9d2 slots all use decimal? and behave the same; only
			// their names differ.
			get { return this.keyData21_decimal; }
			set
			{ 
				if (this.keyData21_decimal != value)
				{
					this.keyData21_decimal = value;
					this.NotifyPropertyChanged("KeyData21_decimal");
				}
			}
		}

		protected decimal? keyData3_numeric;

		public decimal? KeyData3_numeric
		{
			get { return this.keyData3_numeric; }
			set
			{ 
				if (this.keyData3_numeric != value)
				{
					this.keyData3_numeric = value;
					this.NotifyPropertyChanged("KeyData3_numeric");
				}
			}
		}

		protected decimal? keyData4_decimal;

		public decimal? KeyData4_decimal
		{
			get { return this.keyData4_decimal; }
			set
			{ 
				if (this.keyData4_decimal != value)
				{
					this.keyData4_decimal = value;
					this.NotifyPropertyChanged("KeyData4_decimal");
				}
			}
		}

		protected string keyData6_string;

		public string KeyData6_string
		{
			// A string of any length is stored, because nothing here truncates it.
			get { return this.keyData6_string; }
			set
			{ 
				if (this.keyData6_string != value)
				{
					this.keyData6_string = value;
					this.NotifyPropertyChanged("KeyData6_string");
				}
			}
		}

		protected string keyData7_string;

		public string KeyData7_string
		{
			// Index 7 also exists as KeyData7_lat8, which has separate storage.
			get { return this.keyData7_string; }
			set
			{ 
				if (this.keyData7_string != value)
				{
					this.keyData7_string = value;
					this.NotifyPropertyChanged("KeyData7_string");
				}
			}
		}

		protected string keyData8_string;

		public string KeyData8_string
		{
			get { return this.keyData8_string; }
			set
			{ 
				if (this.keyData8_string != value)
				{
					this.keyData8_string = value;
					this.NotifyPropertyChanged("KeyData8_string");
				}
			}
		}

		protected string keyData9_string;

		public string KeyData9_string
		{
			get { return this.keyData9_string; }
			set
			{ 
				if (this.keyData9_string != value)
				{
					this.keyData9_string = value;
					this.NotifyPropertyChanged("KeyData9_string");
				}
			}
		}

		protected DateTime? keyData0_datetime;

		public DateTime? KeyData0_datetime
		{
			// Unlike CreatedT, this slot starts as null, so a first assignment of
			// DateTime.MinValue notifies.
			get { return this.keyData0_datetime; }
			set
			{ 
				if (this.keyData0_datetime != value)
				{
					this.keyData0_datetime = value;
					this.NotifyPropertyChanged("KeyData0_datetime");
				}
			}
		}

		protected decimal? keyData5_decimal;

		public decimal? KeyData5_decimal
		{
			get { return this.keyData5_decimal; }
			set
			{ 
				if (this.keyData5_decimal != value)
				{
					this.keyData5_decimal = value;
					this.NotifyPropertyChanged("KeyData5_decimal");
				}
			}
		}

		protected decimal? keyData34_num9d2;

		public decimal? KeyData34_num9d2
		{
			// 34 is the highest index declared here. The indices have gaps, for example 24 to 30
			// have no slot.
			get { return this.keyData34_num9d2; }
			set
			{ 
				if (this.keyData34_num9d2 != value)
				{
					this.keyData34_num9d2 = value;
					this.NotifyPropertyChanged("KeyData34_num9d2");
				}
			}
		}

		protected string keyData1_string;

		public string KeyData1_string
		{
			// KeyData1_string and KeyData1_code are both strings but are stored apart, so
			// assigning the same text to each notifies twice, once under each name.
			get { return this.keyData1_string; }
			set
			{ 
				if (this.keyData1_string != value)
				{
					this.keyData1_string = value;
					this.NotifyPropertyChanged("KeyData1_string");
				}
			}
		}

		protected decimal? keyData22_decimal;

		public decimal? KeyData22_decimal
		{
			// KeyData21_decimal and KeyData22_decimal have adjacent indices but separate fields,
			// and neither setter reads the other.
			get { return this.keyData22_decimal; }
			set
			{ 
				if (this.keyData22_decimal != value)
				{
					this.keyData22_decimal = value;
					this.NotifyPropertyChanged("KeyData22_decimal");
				}
			}
		}

		/// <summary>
		/// KeyData4 exists as _numeric, _decimal and _double, which are three separate fields.
		/// Setting one never updates the others.
		/// </summary>
		protected double? keyData4_double;

		public double? KeyData4_double
		{
			get { return this.keyData4_double; }
			set
			{ 
				// NaN never equals itself. Assigning NaN while NaN is already stored still counts
				// as a change and notifies every time.
				if (this.keyData4_double != value)
				{
					this.keyData4_double = value;
					this.NotifyPropertyChanged("KeyData4_double");
				}
			}
		}

		protected double? keyData23_double;

		public double? KeyData23_double
		{
			// Positive and negative zero compare equal, so assigning 0.0 over a stored -0.0 raises
			// nothing and keeps -0.0.
			get { return this.keyData23_double; }
			set
			{ 
				if (this.keyData23_double != value)
				{
					this.keyData23_double = value;
					this.NotifyPropertyChanged("KeyData23_double");
				}
			}
		}

		protected string keyData0_string;

		public string KeyData0_string
		{
			get { return this.keyData0_string; }
			set
			{ 
				if (this.keyData0_string != value)
				{
					this.keyData0_string = value;
					this.NotifyPropertyChanged("KeyData0_string");
				}
			}
		}

		protected double? keyData1_double;

		public double? KeyData1_double
		{
			get { return this.keyData1_double; }
			set
			{ 
				// Double comparison is exact. Storing 0.1 + 0.2 over 0.3 counts as a change,
				// because the two differ in the last bit.
				if (this.keyData1_double != value)
				{
					this.keyData1_double = value;
					this.NotifyPropertyChanged("KeyData1_double");
				}
			}
		}

		protected double? keyData2_double;

		public double? KeyData2_double
		{
			// Replacing null with NaN notifies, because null never equals a value. Positive
			// infinity over positive infinity does not notify.
			get { return this.keyData2_double; }
			set
			{ 
				if (this.keyData2_double != value)
				{
					this.keyData2_double = value;
					this.NotifyPropertyChanged("KeyData2_double");
				}
			}
		}

		protected double? keyData3_double;

		public double? KeyData3_double
		{
			get { return this.keyData3_double; }
			set
			{ 
				if (this.keyData3_double != value)
				{
					// The comparison uses the raw double, so 1e-20 and 0 count as different and
					// notify.
					this.keyData3_double = value;
					this.NotifyPropertyChanged("KeyData3_double");
				}
			}
		}

		protected decimal? keyData6_num9d2;

		public decimal? KeyData6_num9d2
		{
			get { return this.keyData6_num9d2; }
			set
			{ 
				if (this.keyData6_num9d2 != value)
				{
					this.keyData6_num9d2 = value;
					this.NotifyPropertyChanged("KeyData6_num9d2");
				}
			}
		}

		protected decimal? keyData31_num9d2;

		public decimal? KeyData31_num9d2
		{
			get { return this.keyData31_num9d2; }
			set
			{ 
				if (this.keyData31_num9d2 != value)
				{
					// Index 31 starts the upper group 31 to 34, in which three of the four slots
					// are num9d2 decimals.
					this.keyData31_num9d2 = value;
					this.NotifyPropertyChanged("KeyData31_num9d2");
				}
			}
		}

		protected decimal? keyData33_num9d2;

		/// <summary>
		/// A new slot behaves like the others only if it has its own protected field and a setter
		/// that compares, stores and then notifies with its exact name.
		/// </summary>
		public decimal? KeyData33_num9d2
		{
			get { return this.keyData33_num9d2; }
			set
			{ 
				if (this.keyData33_num9d2 != value)
				{
					this.keyData33_num9d2 = value;
					// No other property is notified with it, so a listener watching several slots
					// gets one call for each slot that changed.
					this.NotifyPropertyChanged("KeyData33_num9d2");
				}
			}
		}
		#endregion
	}
}
