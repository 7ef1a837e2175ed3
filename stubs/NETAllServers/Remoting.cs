// Stand-in for the crew application server's remoting types (namespace Dalbenor.Remoting). Each
// type has the members the site calls, working on the in-memory Store. As the site expects, a
// failing read sets LastErrorMessage and returns "", and a failing write sets it and throws.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using System.Xml.Linq;
using NETAllServers;
using NETAllServers.Data;

namespace Dalbenor.Remoting
{
    public abstract class ServerObject : MarshalByRefObject
    {
        protected string sLastErrorMessage = "";

        public string LastErrorMessage
        {
            get { return sLastErrorMessage; }
        }

        protected string Answer(Func<string> pfRead)
        {
            lock (Store.Lock)
            {
                try
                {
                    sLastErrorMessage = "";
                    return pfRead();
                }
                catch (Exception ex)
                {
                    sLastErrorMessage = ex.Message;
                    return "";
                }
            }
        }

        protected void Change(Action pfWrite)
        {
            lock (Store.Lock)
            {
                try
                {
                    sLastErrorMessage = "";
                    pfWrite();
                }
                catch (Exception ex)
                {
                    sLastErrorMessage = ex.Message;
                    throw new ApplicationException(ex.Message);
                }
            }
        }
    }

    // Types the site only constructs (Utils.DCOM.GetDcom).
    public class Netctw4000 : ServerObject { }
    public class Netctw4190 : ServerObject { }
    public class Netctw4210 : ServerObject { }
    public class NetctwC : ServerObject { }
    public class NetctwCrewi : ServerObject { }
    public class NetctwMsInfo : ServerObject { }
    public class NetctwMsNotify : ServerObject { }
    public class NetctwPw : ServerObject { }
    public class NetctwCheckIn : ServerObject { }
    public class NetctwPm : ServerObject { }
    public class NetctwCm : ServerObject { }
    public class NetctwR : ServerObject { }
    public class NetctwRp : ServerObject { }
    public class NetctwEphon : ServerObject { }

    /// <summary>Validation component (WEBCTWVALID): sign-in, menus, code lists, bid periods, dictionary.</summary>
    public class NetctwValid : ServerObject
    {
        public string INIPath { get; set; }

        /// <summary>The user's sign-in data as XML, or "" for a wrong user name or password.</summary>
        public string ValidateUser(string psUserName, string psPassword)
        {
            return Answer(() =>
            {
                DataRow user = Store.User("user_name_s", psUserName ?? "");
                if (user == null || (string)user["password_s"] != psPassword)
                {
                    throw new ApplicationException("Invalid user name or password.");
                }
                EmployeeInfosDataSet.t_tt_employeesRow emp = Store.Employee(Convert.ToInt32(user["emp_id_i"]));
                return new XElement("SignIn", new XElement("t_user",
                    new XElement("emp_id_i", emp.emp_id),
                    new XElement("user_name_s", user["user_name_s"]),
                    new XElement("group_id_s", user["group_id_s"]),
                    new XElement("security_type_s", emp.emp_security_type_s),
                    new XElement("external_id_s", user["external_id_s"]),
                    new XElement("admin_b", user["admin_b"]),
                    new XElement("first_name_s", emp.emp_first_name_s),
                    new XElement("last_name_s", emp.emp_last_name_s))).ToString();
            });
        }

        /// <summary>The group's menu: primary items, each with its items (text, url).</summary>
        public string GetMainMenuXml(string psGroupId, string psSecurityCrewType)
        {
            return Answer(() =>
            {
                XElement menu = new XElement("Menu");
                XElement primary = null;
                foreach (DataRow row in Store.Validation.Tables["t_menu"].Rows)
                {
                    string sTypes = row.Table.Columns.Contains("sec_types_s") && row["sec_types_s"] != DBNull.Value ? (string)row["sec_types_s"] : "";
                    if ((string)row["group_id_s"] != psGroupId || (sTypes != "" && sTypes.IndexOf(psSecurityCrewType ?? "?") < 0))
                    {
                        continue;
                    }
                    if (primary == null || (string)primary.Attribute("text") != (string)row["primary_s"])
                    {
                        primary = new XElement("Primary", new XAttribute("text", row["primary_s"]));
                        menu.Add(primary);
                    }
                    primary.Add(new XElement("Item", new XAttribute("text", row["text_s"]), new XAttribute("url", row["url_s"])));
                }
                if (!menu.HasElements)
                {
                    throw new ApplicationException("No menu for group '" + psGroupId + "'.");
                }
                return menu.ToString();
            });
        }

        /// <summary>A code list as fixed-width codes run together (BASES, EQUIPMENTS, PILOTS, CABIN, POSITIONS, COMPANIES).</summary>
        public string GetListStr(string psList)
        {
            return Answer(() =>
            {
                foreach (DataRow row in Store.Validation.Tables["t_lists"].Rows)
                {
                    if ((string)row["list_s"] == psList)
                    {
                        return (string)row["items_s"];
                    }
                }
                throw new ApplicationException("Unknown list '" + psList + "'.");
            });
        }

        /// <summary>
        /// First operational date, the bid period codes run together, the width of one code, and
        /// the current period (the one holding today, else the first).
        /// </summary>
        public void getAllPeriodInfo(ref string psFirstOperationalDate, ref string psPeriodsText, ref int piPeriodWidth, ref string psCurrentPeriod)
        {
            lock (Store.Lock)
            {
                DataRow[] periods = Store.Validation.Tables["t_bid_periods"].Select("", "start_d");
                string sToday = DateTime.Today.ToString("yyyy-MM-dd");
                StringBuilder sb = new StringBuilder();
                piPeriodWidth = 0;
                foreach (DataRow row in periods)
                {
                    piPeriodWidth = Math.Max(piPeriodWidth, ((string)row["period_code_s"]).Length);
                }
                psCurrentPeriod = periods.Length > 0 ? (string)periods[0]["period_code_s"] : "";
                foreach (DataRow row in periods)
                {
                    sb.Append(((string)row["period_code_s"]).PadRight(piPeriodWidth));
                    if (string.CompareOrdinal((string)row["start_d"], sToday) <= 0 && string.CompareOrdinal(sToday, (string)row["end_d"]) <= 0)
                    {
                        psCurrentPeriod = (string)row["period_code_s"];
                    }
                }
                psFirstOperationalDate = periods.Length > 0 ? (string)periods[0]["start_d"] : "";
                psPeriodsText = sb.ToString();
            }
        }

        public string GetDictionaryXml()
        {
            return Answer(() => Store.Dictionary.GetXml());
        }
    }

    /// <summary>Hotel reservations at the user's layovers, as the vendor lists them.</summary>
    public class HotelsInfo : ServerObject
    {
        public string IniPath { get; set; }

        private DataRow Vendor(string psVendor)
        {
            foreach (DataRow row in Store.Hotels.Tables["t_vendors"].Rows)
            {
                if ((string)row["vendor_s"] == psVendor)
                {
                    return row;
                }
            }
            throw new ApplicationException("Unknown hotel vendor '" + psVendor + "'.");
        }

        public string DefaultTimeFormat(string psHotelVendor)
        {
            return Answer(() => (string)Vendor(psHotelVendor)["time_format_s"]);
        }

        public string HotelInfoHtml(string psExternalId, string psFrom, string psTo, string psHotelVendor)
        {
            return Answer(() =>
            {
                string sTimeFormat = (string)Vendor(psHotelVendor)["time_format_s"] == "12H" ? "MM/dd/yyyy hh:mm tt" : "MM/dd/yyyy HH:mm";
                DataRow user = Store.User("external_id_s", psExternalId ?? "");
                if (user == null)
                {
                    throw new ApplicationException("Unknown crew member '" + psExternalId + "'.");
                }
                DateTime dFrom = Store.ParseDate(psFrom);
                DateTime dTo = Store.ParseDate(psTo);
                StringBuilder sb = new StringBuilder();
                foreach (Layover layover in Store.Layovers(Convert.ToInt32(user["emp_id_i"])))
                {
                    if (layover.Start.Date < dFrom || layover.Start.Date > dTo)
                    {
                        continue;
                    }
                    DataRow[] hotel = Store.Hotels.Tables["t_hotels"].Select("vendor_s = '" + psHotelVendor.Replace("'", "''") + "' AND city_s = '" + layover.City + "'");
                    sb.Append("<tr><td>" + layover.Pairing.prg_number_s + "</td><td>" + layover.City + "</td><td>"
                        + (hotel.Length > 0 ? HttpUtility.HtmlEncode((string)hotel[0]["hotel_s"]) + "</td><td>" + HttpUtility.HtmlEncode((string)hotel[0]["phone_s"]) : "(no hotel booked)</td><td>")
                        + "</td><td>" + layover.Start.ToString(sTimeFormat, CultureInfo.InvariantCulture)
                        + "</td><td>" + layover.End.ToString(sTimeFormat, CultureInfo.InvariantCulture) + "</td></tr>");
                }
                if (sb.Length == 0)
                {
                    return "<p>No hotel stays between " + psFrom + " and " + psTo + ".</p>";
                }
                return "<table class=\"hotels\" border=\"1\"><tr><th>Pairing</th><th>City</th><th>Hotel</th><th>Phone</th><th>Check in</th><th>Check out</th></tr>"
                    + sb + "</table>";
            });
        }
    }

    /// <summary>Flight attendant lead (LOD): the user's pairings and flights with their lead flags.</summary>
    public class FlightAttendantLod : ServerObject
    {
        public string INIPath { get; set; }

        public string GetXML(int piUserId, string psPeriodCode)
        {
            return Answer(() =>
            {
                Store.Period(psPeriodCode);
                Store.Employee(piUserId);
                FlightAttendantLODDataSet ds = new FlightAttendantLODDataSet();
                foreach (FlightAttendantLODDataSet.t_pairingsRow prg in Store.Pairings(piUserId, psPeriodCode))
                {
                    ds.t_pairings.ImportRow(prg);
                    foreach (FlightAttendantLODDataSet.t_flightsRow fli in Store.Legs(prg.prg_id))
                    {
                        ds.t_flights.ImportRow(fli);
                    }
                }
                foreach (DataRow cfg in Store.Schedule.t_config.Select("config_period_s = '" + psPeriodCode + "'"))
                {
                    ds.t_config.ImportRow(cfg);
                }
                return ds.GetXml();
            });
        }

        /// <summary>Stores the lead flags of the changed flights, which must be the user's own.</summary>
        public void SetXML(string psChangesXml, int piUserId)
        {
            Change(() =>
            {
                FlightAttendantLODDataSet changes = Store.Parse<FlightAttendantLODDataSet>(psChangesXml);
                foreach (FlightAttendantLODDataSet.t_flightsRow change in changes.t_flights)
                {
                    FlightAttendantLODDataSet.t_flightsRow fli = Store.Schedule.t_flights.FindByfli_id(change.fli_id);
                    FlightAttendantLODDataSet.t_pairingsRow prg = fli == null ? null : Store.Schedule.t_pairings.FindByprg_id(fli.fli_prg_id);
                    if (prg == null || prg.prg_emp_id != piUserId)
                    {
                        throw new ApplicationException("Flight " + change.fli_id + " is not in your pairings.");
                    }
                    if (Store.Schedule.t_config.Select("config_period_s = '" + prg.prg_period_s + "' AND config_locked_b = true").Length > 0)
                    {
                        throw new ApplicationException("Lead assignments for " + prg.prg_period_s + " are locked.");
                    }
                    if (fli.fli_can_be_lead_b || !change.fli_lead_b)
                    {
                        fli.fli_lead_b = change.fli_lead_b;
                    }
                }
                Store.Schedule.AcceptChanges();
            });
        }
    }

    /// <summary>Flight locator: one flight's header and its crew, gathered from every pairing that flies it.</summary>
    public class Netctw4130 : ServerObject
    {
        public string IniPath { get; set; }

        public string GetXML(string psFltNo, string psFltDate, string psDeptCity, string psArrCity, int piUserId)
        {
            return Answer(() => FlightCrew(psFltNo, psFltDate, psDeptCity, psArrCity, piUserId));
        }

        /// <summary>The same report, for the modal window opened from other pages.</summary>
        public string GetPMXML(string psFltNo, string psFltDate, string psDeptCity, string psArrCity, int piUserId)
        {
            return Answer(() => FlightCrew(psFltNo, psFltDate, psDeptCity, psArrCity, piUserId));
        }

        private static string FlightCrew(string psFltNo, string psFltDate, string psDeptCity, string psArrCity, int piUserId)
        {
            Store.Employee(piUserId);
            DateTime dDate = Store.ParseDate(psFltDate);
            FlightCrewDataSet ds = new FlightCrewDataSet();
            FlightCrewDataSet.t_flight_infoRow info = null;
            foreach (FlightCrewDataSet.t_flight_infoRow row in Store.Flights.t_flight_info)
            {
                if (row.fi_number_s == psFltNo && row.fi_date_s == psFltDate && row.fi_dept_city_s == psDeptCity && (psArrCity == "" || row.fi_arr_city_s == psArrCity))
                {
                    ds.t_flight_info.ImportRow(row);
                    info = row;
                }
            }
            foreach (FlightAttendantLODDataSet.t_flightsRow fli in Store.Schedule.t_flights)
            {
                if (fli.fli_number_s != psFltNo || fli.fli_dept_time_d.Date != dDate || fli.fli_dept_city_s != psDeptCity || (psArrCity != "" && fli.fli_arr_city_s != psArrCity))
                {
                    continue;
                }
                FlightAttendantLODDataSet.t_pairingsRow prg = Store.Schedule.t_pairings.FindByprg_id(fli.fli_prg_id);
                if (info == null)
                {
                    info = ds.t_flight_info.Addt_flight_infoRow(psFltNo, psFltDate, fli.fli_dept_city_s, fli.fli_arr_city_s, fli.fli_dept_time_d, fli.fli_arr_time_d, true, false);
                }
                if (prg.prg_emp_id == 0)
                {
                    continue;   // open time has no crew member yet
                }
                EmployeeInfosDataSet.t_tt_employeesRow emp = Store.Employee(prg.prg_emp_id);
                ds.t_flight_crew.Addt_flight_crewRow(emp.emp_id, emp.emp_last_name_s + ", " + emp.emp_first_name_s, prg.prg_position_s, prg.prg_base_s, fli.fli_lead_b);
            }
            if (info == null)
            {
                throw new ApplicationException("Flight " + psFltNo + " on " + psFltDate + " from " + psDeptCity + " not found.");
            }
            return ds.GetXml();
        }
    }

    /// <summary>Master schedule: fatigue units.</summary>
    public class NetctwMs : ServerObject
    {
        public string INIPath { get; set; }

        /// <summary>
        /// Block hours the user flew in the period up to the given day; cabin crew also count one
        /// unit of briefing time per duty day.
        /// </summary>
        public string GetFatigueUnits(int piUserId, char pcAccessType, string psMidDate, string psPeriod)
        {
            return Answer(() =>
            {
                if ("PBC".IndexOf(pcAccessType) < 0)
                {
                    throw new ApplicationException("Unknown access type '" + pcAccessType + "'.");
                }
                Store.Employee(piUserId);
                DataRow period = Store.Period(psPeriod);
                DateTime dFrom = Store.ParseDate((string)period["start_d"]);
                DateTime dTo = Store.ParseDate(psMidDate);
                double dUnits = 0;
                HashSet<DateTime> dutyDays = new HashSet<DateTime>();
                foreach (FlightAttendantLODDataSet.t_pairingsRow prg in Store.Pairings(piUserId, psPeriod))
                {
                    foreach (FlightAttendantLODDataSet.t_flightsRow fli in Store.Legs(prg.prg_id))
                    {
                        if (fli.fli_dept_time_d.Date >= dFrom && fli.fli_dept_time_d.Date <= dTo)
                        {
                            dUnits += (fli.fli_arr_time_d - fli.fli_dept_time_d).TotalHours;
                            dutyDays.Add(fli.fli_dept_time_d.Date);
                        }
                    }
                }
                if (pcAccessType == 'C')
                {
                    dUnits += dutyDays.Count;
                }
                return dUnits.ToString("0.0", CultureInfo.InvariantCulture);
            });
        }
    }

    /// <summary>The user's pairings of a bid period (bulletin board activities).</summary>
    public class Pairings : ServerObject
    {
        public string INIPath { get; set; }

        public string GetXML(int piUserId, string psBidPeriod)
        {
            return Answer(() =>
            {
                Store.Period(psBidPeriod);
                Store.Employee(piUserId);
                PairingsDataSet ds = new PairingsDataSet();
                foreach (FlightAttendantLODDataSet.t_pairingsRow prg in Store.Pairings(piUserId, psBidPeriod))
                {
                    ds.Pairings.AddPairingsRow(prg.prg_id, prg.prg_number_s, prg.prg_date_d, prg.prg_position_s);
                }
                return ds.GetXml();
            });
        }
    }

    /// <summary>Employee data: the trade list of a bid period, and one employee's information.</summary>
    public class Employees : ServerObject
    {
        public string INIPath { get; set; }

        /// <summary>Crew members of the user's kind (cabin crew or pilots; both for 'B') for the master schedule.</summary>
        public string GetXmlEmployeeListMS(int piUserId, string psBidPeriod)
        {
            return Answer(() =>
            {
                Store.Period(psBidPeriod);
                string sKind = Store.Employee(piUserId).emp_security_type_s;
                EmployeeListDataSet ds = new EmployeeListDataSet();
                foreach (EmployeeInfosDataSet.t_tt_employeesRow emp in Store.Employees.t_tt_employees)
                {
                    if (sKind != "B" && emp.emp_security_type_s != sKind)
                    {
                        continue;
                    }
                    CrewMemberCfgDataSet.t_tt_crew_member_configurationRow[] cfg = CrewConfigOf(emp.emp_id);
                    ds.t_tt_employees.Addt_tt_employeesRow(emp.emp_id, emp.emp_first_name_s, emp.emp_last_name_s, emp.emp_position_s,
                        emp.emp_base_s, emp.emp_equipment_s, emp.emp_company_s, emp.emp_pay_type_s, emp.emp_seniority_i, false,
                        cfg.Length > 0 && cfg[0].cmc_hide_seniority_b, cfg.Length > 0 && cfg[0].cmc_hidden_b);
                }
                return ds.GetXml();
            });
        }

        /// <summary>
        /// One employee's data, qualifications and contact information; e-mail and phones the
        /// employee chose to hide are left out. An empty bid period means the current data.
        /// </summary>
        public string GetXmlEmployeeInfo(int piEmpId, string psBidPeriod)
        {
            return Answer(() =>
            {
                if (!string.IsNullOrEmpty(psBidPeriod))
                {
                    Store.Period(psBidPeriod);
                }
                EmployeeInfosDataSet ds = new EmployeeInfosDataSet();
                ds.t_tt_employees.ImportRow(Store.Employee(piEmpId));
                foreach (DataRow row in Store.Employees.t_tt_qualifications.Select("qual_emp_id = " + piEmpId))
                {
                    ds.t_tt_qualifications.ImportRow(row);
                }
                CrewMemberCfgDataSet.t_tt_crew_member_configurationRow[] cfg = CrewConfigOf(piEmpId);
                foreach (EmployeeInfosDataSet.t_tt_contact_infoRow row in Store.Employees.t_tt_contact_info.Select("ci_emp_id = " + piEmpId))
                {
                    bool bHidden = cfg.Length > 0 && ((row.ci_type_s == "EMAIL" && cfg[0].cmc_hide_email_b)
                        || (row.ci_type_s.EndsWith("PHONE") && (cfg[0].cmc_hide_phones_s == "ALL" || cfg[0].cmc_hide_phones_s == row.ci_type_s)));
                    if (!bHidden)
                    {
                        ds.t_tt_contact_info.ImportRow(row);
                    }
                }
                return ds.GetXml();
            });
        }

        /// <summary>Stores what an employee may change about himself: the reserve call-me order.</summary>
        public void SetXmlEmployeeInfo(string psXml)
        {
            Change(() =>
            {
                foreach (EmployeeInfosDataSet.t_tt_employeesRow change in Store.Parse<EmployeeInfosDataSet>(psXml).t_tt_employees)
                {
                    Store.Employee(change.emp_id).emp_reserve_call_me_status_s = change.emp_reserve_call_me_status_s;
                }
                Store.Employees.AcceptChanges();
            });
        }

        internal static CrewMemberCfgDataSet.t_tt_crew_member_configurationRow[] CrewConfigOf(int piEmpId)
        {
            return (CrewMemberCfgDataSet.t_tt_crew_member_configurationRow[])Store.CrewConfig.t_tt_crew_member_configuration.Select("cmc_emp_id = " + piEmpId);
        }
    }

    /// <summary>Trip trade configuration: each crew member's own, and the airline's main configuration.</summary>
    public class CrewmemberConfiguration : ServerObject
    {
        public string INIPath { get; set; }

        /// <summary>The employee's configuration with its hidden periods; a first read creates a default one.</summary>
        public string GetXml(int piEmpId)
        {
            return Answer(() =>
            {
                Store.Employee(piEmpId);
                CrewMemberCfgDataSet.t_tt_crew_member_configurationRow[] cfg = Employees.CrewConfigOf(piEmpId);
                if (cfg.Length == 0)
                {
                    int iId = Store.NextId(Store.CrewConfig.t_tt_crew_member_configuration, "cmc_id");
                    Store.CrewConfig.t_tt_crew_member_configuration.Addt_tt_crew_member_configurationRow(iId, piEmpId, false, false, false, false, false, 0, "NONE");
                    Store.CrewConfig.AcceptChanges();
                    cfg = Employees.CrewConfigOf(piEmpId);
                }
                CrewMemberCfgDataSet ds = new CrewMemberCfgDataSet();
                ds.t_tt_crew_member_configuration.ImportRow(cfg[0]);
                foreach (DataRow row in Store.CrewConfig.t_tt_hidden_time_periods.Select("htp_cmc_id = " + cfg[0].cmc_id))
                {
                    ds.t_tt_hidden_time_periods.ImportRow(row);
                }
                return ds.GetXml();
            });
        }

        /// <summary>Replaces each sent configuration and its hidden periods. Failures throw COMException.</summary>
        public void SetXml(string psXml)
        {
            try
            {
                Change(() =>
                {
                    CrewMemberCfgDataSet ds = Store.Parse<CrewMemberCfgDataSet>(psXml);
                    foreach (CrewMemberCfgDataSet.t_tt_crew_member_configurationRow change in ds.t_tt_crew_member_configuration)
                    {
                        CrewMemberCfgDataSet.t_tt_crew_member_configurationRow cfg = Store.CrewConfig.t_tt_crew_member_configuration.FindBycmc_id(change.cmc_id);
                        if (cfg == null)
                        {
                            throw new ApplicationException("Unknown crew member configuration " + change.cmc_id + ".");
                        }
                        cfg.ItemArray = change.ItemArray;
                        foreach (DataRow row in Store.CrewConfig.t_tt_hidden_time_periods.Select("htp_cmc_id = " + cfg.cmc_id))
                        {
                            row.Delete();
                        }
                        foreach (CrewMemberCfgDataSet.t_tt_hidden_time_periodsRow htp in ds.t_tt_hidden_time_periods.Select("htp_cmc_id = " + cfg.cmc_id))
                        {
                            Store.CrewConfig.t_tt_hidden_time_periods.Addt_tt_hidden_time_periodsRow(cfg.cmc_id, htp.htp_date_from_d, htp.htp_date_to_d);
                        }
                    }
                    Store.CrewConfig.AcceptChanges();
                });
            }
            catch (ApplicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        public string GetMainConfigurationXml()
        {
            return Answer(() => Store.MainConfig.GetXml());
        }
    }

    /// <summary>Master schedule: an employee's pairings, or the open time of a base, equipment and position.</summary>
    public class MasterSchedule : ServerObject
    {
        private bool _bInitialized;

        public string IniPath { get; set; }

        public void Initialize()
        {
            _bInitialized = true;
        }

        public string GetXML(int piEmpId, string psBidPeriod, bool pbIncludeLayovers)
        {
            return Answer(() =>
            {
                Store.Employee(piEmpId);
                MSDataSet ds = Schedule(Store.Pairings(piEmpId, psBidPeriod), psBidPeriod);
                if (pbIncludeLayovers)
                {
                    foreach (Layover layover in Store.Layovers(piEmpId))
                    {
                        if (layover.Pairing.prg_period_s == psBidPeriod)
                        {
                            ds.t_tt_activities.Addt_tt_activitiesRow(piEmpId, layover.Start, layover.End, 4, "Layover " + layover.City);
                        }
                    }
                }
                return ds.GetXml();
            });
        }

        public string GetOpenTimeXML(string psBidPeriod, string psBase, string psEquipment, string psPosition)
        {
            return Answer(() =>
            {
                List<FlightAttendantLODDataSet.t_pairingsRow> open = new List<FlightAttendantLODDataSet.t_pairingsRow>();
                foreach (FlightAttendantLODDataSet.t_pairingsRow prg in Store.Pairings(0, psBidPeriod))
                {
                    if (prg.prg_base_s == psBase && prg.prg_equipment_s == psEquipment && prg.prg_position_s == psPosition)
                    {
                        open.Add(prg);
                    }
                }
                if (open.Count == 0)
                {
                    throw new ApplicationException("No open time for " + psBase + " " + psEquipment + " " + psPosition + " in " + psBidPeriod + ".");
                }
                return Schedule(open.ToArray(), psBidPeriod).GetXml();
            });
        }

        /// <summary>One time piece per pairing, one activity per flight (type 1), and every day of the bid period.</summary>
        private MSDataSet Schedule(FlightAttendantLODDataSet.t_pairingsRow[] pPairings, string psBidPeriod)
        {
            if (!_bInitialized)
            {
                throw new ApplicationException("Master schedule not initialized.");
            }
            DataRow period = Store.Period(psBidPeriod);
            MSDataSet ds = new MSDataSet();
            foreach (FlightAttendantLODDataSet.t_pairingsRow prg in pPairings)
            {
                ds.t_tt_time_pieces.Addt_tt_time_piecesRow(prg.prg_id, prg.prg_emp_id, prg.prg_id, prg.prg_number_s, prg.prg_type_s, prg.prg_period_s,
                    prg.prg_date_d, prg.prg_end_d, prg.prg_base_s, prg.prg_equipment_s, prg.prg_position_s, false, "");
                foreach (FlightAttendantLODDataSet.t_flightsRow fli in Store.Legs(prg.prg_id))
                {
                    ds.t_tt_activities.Addt_tt_activitiesRow(prg.prg_emp_id, fli.fli_dept_time_d, fli.fli_arr_time_d, 1,
                        fli.fli_number_s + " " + fli.fli_dept_city_s + "-" + fli.fli_arr_city_s);
                }
            }
            for (DateTime d = Store.ParseDate((string)period["start_d"]); d <= Store.ParseDate((string)period["end_d"]); d = d.AddDays(1))
            {
                ds.Days.AddDaysRow(d);
            }
            return ds;
        }
    }

    /// <summary>Trade requests: groups of requests on pairings, and each involved crew member's decision.</summary>
    public class ChangeRequests : ServerObject
    {
        private readonly List<int> _employees = new List<int>();
        private DateTime _dFrom = DateTime.MinValue;
        private DateTime _dTo = DateTime.MaxValue;

        public string IniPath { get; set; }

        public void AddEmployee(int piEmpId)
        {
            _employees.Add(piEmpId);
        }

        public void ClearEmployeeList()
        {
            _employees.Clear();
        }

        public void SetDateRange(DateTime pdFrom, DateTime pdTo)
        {
            _dFrom = pdFrom;
            _dTo = pdTo;
        }

        /// <summary>Groups the listed employees made or are asked about, with the first one's consent and acknowledgement.</summary>
        public string GetEmployeeRequestStatusXml()
        {
            return Answer(() => Select(req => _employees.Contains(req.req_emp_id) || _employees.Contains(req.req_owner_emp_id)));
        }

        /// <summary>Open time the listed employees asked for.</summary>
        public string GetEmplyeeOpenTimeRequests()
        {
            return Answer(() => Select(req => req.req_owner_emp_id == 0 && _employees.Contains(req.req_emp_id)));
        }

        /// <summary>Requests on the pairings of the listed employees.</summary>
        public string GetEmployeeRequestWithOtherEmployees()
        {
            return Answer(() => Select(req => req.req_owner_emp_id != 0 && _employees.Contains(req.req_owner_emp_id)));
        }

        private string Select(Func<RequestsDataSet.t_tt_requestsRow, bool> pfWanted)
        {
            RequestsDataSet ds = new RequestsDataSet();
            foreach (RequestsDataSet.t_tt_requestsRow req in Store.Requests.t_tt_requests)
            {
                if (!pfWanted(req) || req.req_prg_date_d < _dFrom || req.req_prg_date_d > _dTo)
                {
                    continue;
                }
                if (ds.t_tt_request_groups.FindByreqg_id(req.req_reqg_id) == null)
                {
                    ds.t_tt_request_groups.ImportRow(Store.Requests.t_tt_request_groups.FindByreqg_id(req.req_reqg_id));
                    RequestsDataSet.t_tt_request_groupsRow group = ds.t_tt_request_groups.FindByreqg_id(req.req_reqg_id);
                    foreach (RequestsDataSet.t_tt_request_employee_decisionsRow reqd in Store.Requests.t_tt_request_employee_decisions.Select("reqd_reqg_id = " + req.req_reqg_id))
                    {
                        ds.t_tt_request_employee_decisions.ImportRow(reqd);
                        if (_employees.Count > 0 && reqd.reqd_emp_id == _employees[0])
                        {
                            group.reqg_logged_user_consent_b = reqd.reqd_consent_b;
                            group.reqg_logged_user_acknowledge_b = reqd.reqd_acknowledge_b;
                        }
                    }
                }
                ds.t_tt_requests.ImportRow(req);
            }
            ds.AcceptChanges();
            return ds.GetXml();
        }

        /// <summary>
        /// New groups (unknown ids) are stored under fresh ids with their requests, and every other
        /// crew member whose pairing they ask for gets a pending decision. Known groups take the
        /// sent status and comments, and the user's consent and acknowledgement.
        /// </summary>
        public void SetXml(string psXml, int piUserId)
        {
            Change(() =>
            {
                RequestsDataSet ds = Store.Parse<RequestsDataSet>(psXml);
                RequestsDataSet.t_tt_request_groupsRow[] sent = (RequestsDataSet.t_tt_request_groupsRow[])ds.t_tt_request_groups.Select();
                foreach (RequestsDataSet.t_tt_request_groupsRow change in sent)
                {
                    RequestsDataSet.t_tt_request_groupsRow group = Store.Requests.t_tt_request_groups.FindByreqg_id(change.reqg_id);
                    if (group == null)
                    {
                        AddGroup(ds, change, piUserId);
                        continue;
                    }
                    group.reqg_status_s = change.reqg_status_s;
                    group.reqg_status_desc_s = change.Isreqg_status_desc_sNull() ? group.reqg_status_desc_s : change.reqg_status_desc_s;
                    group.reqg_crew_comments_s = change.Isreqg_crew_comments_sNull() ? "" : change.reqg_crew_comments_s;
                    group.reqg_scheduler_comments_s = change.Isreqg_scheduler_comments_sNull() ? "" : change.reqg_scheduler_comments_s;
                    RequestsDataSet.t_tt_request_employee_decisionsRow[] reqd = (RequestsDataSet.t_tt_request_employee_decisionsRow[])
                        Store.Requests.t_tt_request_employee_decisions.Select("reqd_reqg_id = " + group.reqg_id + " AND reqd_emp_id = " + piUserId);
                    if (reqd.Length > 0)
                    {
                        reqd[0].reqd_consent_b = change.reqg_logged_user_consent_b;
                        reqd[0].reqd_acknowledge_b = change.reqg_logged_user_acknowledge_b;
                    }
                }
                Store.Requests.AcceptChanges();
            });
        }

        private static void AddGroup(RequestsDataSet pdsSent, RequestsDataSet.t_tt_request_groupsRow pSent, int piUserId)
        {
            RequestsDataSet.t_tt_request_groupsRow group = Store.Requests.t_tt_request_groups.Newt_tt_request_groupsRow();
            group.reqg_id = Store.NextId(Store.Requests.t_tt_request_groups, "reqg_id");
            group.reqg_emp_id = piUserId;
            group.reqg_status_s = "PEN";
            group.reqg_status_desc_s = "Pending";
            group.reqg_crew_comments_s = pSent.Isreqg_crew_comments_sNull() ? "" : pSent.reqg_crew_comments_s;
            group.reqg_scheduler_comments_s = "";
            group.reqg_created_d = DateTime.Now;
            group.reqg_expired_d = pSent.Isreqg_expired_dNull() ? DateTime.Now.AddDays(2) : pSent.reqg_expired_d;
            Store.Requests.t_tt_request_groups.Addt_tt_request_groupsRow(group);
            foreach (RequestsDataSet.t_tt_requestsRow sentReq in pdsSent.t_tt_requests.Select("req_reqg_id = " + pSent.reqg_id))
            {
                RequestsDataSet.t_tt_requestsRow req = Store.Requests.t_tt_requests.Newt_tt_requestsRow();
                req.ItemArray = sentReq.ItemArray;
                req.req_id = Store.NextId(Store.Requests.t_tt_requests, "req_id");
                req.req_reqg_id = group.reqg_id;
                req.req_emp_id = piUserId;
                Store.Requests.t_tt_requests.Addt_tt_requestsRow(req);
                if (req.req_owner_emp_id != 0 && req.req_owner_emp_id != piUserId
                    && Store.Requests.t_tt_request_employee_decisions.Select("reqd_reqg_id = " + group.reqg_id + " AND reqd_emp_id = " + req.req_owner_emp_id).Length == 0)
                {
                    EmployeeInfosDataSet.t_tt_employeesRow emp = Store.Employee(req.req_owner_emp_id);
                    Store.Requests.t_tt_request_employee_decisions.Addt_tt_request_employee_decisionsRow(group.reqg_id, emp.emp_id,
                        emp.emp_first_name_s + " " + emp.emp_last_name_s, false, false);
                }
            }
        }
    }

    /// <summary>Bulletin board: crew members' trade wishes, with the pairings they offer.</summary>
    public class BulletinBoard : ServerObject
    {
        private DateTime _dFrom = DateTime.MinValue;
        private DateTime _dTo = DateTime.MaxValue;

        public string IniPath { get; set; }

        public void SetDateRange(DateTime pdFrom, DateTime pdTo)
        {
            _dFrom = pdFrom;
            _dTo = pdTo;
        }

        /// <summary>Requests created in the date range by crew members of the selected bases, equipments and positions.</summary>
        public string GetXml(string psEmployeesSelectionXml, int piUserId)
        {
            return Answer(() =>
            {
                Store.Employee(piUserId);
                EmployeesSelectionDataSet sel = Store.Parse<EmployeesSelectionDataSet>(psEmployeesSelectionXml);
                BulletinBoardDataSet ds = new BulletinBoardDataSet();
                foreach (BulletinBoardDataSet.BBRequestsRow bbr in Store.BulletinBoard.BBRequests)
                {
                    EmployeeInfosDataSet.t_tt_employeesRow emp = Store.Employee(bbr.bbr_emp_id);
                    if (bbr.bbr_created_d.Date < _dFrom.Date || bbr.bbr_created_d.Date > _dTo.Date
                        || !Selected(sel.Bases, emp.emp_base_s) || !Selected(sel.Equipments, emp.emp_equipment_s) || !Selected(sel.Positions, emp.emp_position_s))
                    {
                        continue;
                    }
                    ds.BBRequests.ImportRow(bbr);
                    foreach (DataRow act in Store.BulletinBoard.Activities.Select("act_bbr_id = " + bbr.bbr_id))
                    {
                        ds.Activities.ImportRow(act);
                    }
                }
                return ds.GetXml();
            });
        }

        private static bool Selected(DataTable ptable, string psValue)
        {
            return ptable.Rows.Count == 0 || ptable.Select(ptable.Columns[0].ColumnName + " = '" + psValue + "'").Length > 0;
        }

        /// <summary>Stores the sent requests (new ones under fresh ids) and the activities sent with them.</summary>
        public void SetXml(string psXml, int piUserId)
        {
            Change(() =>
            {
                BulletinBoardDataSet ds = Store.Parse<BulletinBoardDataSet>(psXml);
                foreach (BulletinBoardDataSet.BBRequestsRow change in ds.BBRequests)
                {
                    BulletinBoardDataSet.BBRequestsRow bbr = Store.BulletinBoard.BBRequests.FindBybbr_id(change.bbr_id);
                    if (bbr == null)
                    {
                        bbr = Store.BulletinBoard.BBRequests.NewBBRequestsRow();
                        bbr.ItemArray = change.ItemArray;
                        bbr.bbr_id = Store.NextId(Store.BulletinBoard.BBRequests, "bbr_id");
                        bbr.bbr_created_d = DateTime.Now;
                        Store.BulletinBoard.BBRequests.AddBBRequestsRow(bbr);
                    }
                    else
                    {
                        bbr.bbr_status_symbol_s = change.bbr_status_symbol_s;
                        bbr.bbr_comments_s = change.Isbbr_comments_sNull() ? "" : change.bbr_comments_s;
                        bbr.bbr_consent_b = change.bbr_consent_b;
                        if (change.bbr_consent_b && bbr.Isbbr_emp_id_consentNull())
                        {
                            bbr.bbr_emp_id_consent = piUserId;
                        }
                        bbr.bbr_audit_mod_user_i = piUserId;
                    }
                    foreach (DataRow act in Store.BulletinBoard.Activities.Select("act_bbr_id = " + bbr.bbr_id))
                    {
                        act.Delete();
                    }
                    foreach (BulletinBoardDataSet.ActivitiesRow act in ds.Activities.Select("act_bbr_id = " + change.bbr_id))
                    {
                        Store.BulletinBoard.Activities.AddActivitiesRow(bbr.bbr_id, act.act_pairing_number_s, act.act_start_time_d, act.act_pairing_position_s, act.act_type_i);
                    }
                }
                Store.BulletinBoard.AcceptChanges();
            });
        }
    }
}
