// Stand-in for the crew application server's database: every table lives in memory, loaded once
// from the data folder's XML files (each in its typed DataSet's own format), and changes sent by
// the site are merged into it for later reads.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using NETAllServers.Data;

namespace NETAllServers
{
    public static class Store
    {
        public static readonly object Lock = new object();

        public static FlightAttendantLODDataSet Schedule;   // pairings of every crew member, their flights, LOD config
        public static EmployeeInfosDataSet Employees;
        public static FlightCrewDataSet Flights;            // flight header data (active, lead enabled)
        public static RequestsDataSet Requests;
        public static BulletinBoardDataSet BulletinBoard;
        public static CrewMemberCfgDataSet CrewConfig;
        public static MainConfigurationDataSet MainConfig;
        public static DictionaryDataset Dictionary;
        public static DataSet Validation;                   // users, bid periods, code lists, menus
        public static DataSet Hotels;                       // hotel vendors and their hotel per city

        public static void Load(string psDataDir)
        {
            Schedule = Read(new FlightAttendantLODDataSet(), psDataDir, "schedule.xml");
            Employees = Read(new EmployeeInfosDataSet(), psDataDir, "employees.xml");
            Flights = Read(new FlightCrewDataSet(), psDataDir, "flights.xml");
            Requests = Read(new RequestsDataSet(), psDataDir, "requests.xml");
            BulletinBoard = Read(new BulletinBoardDataSet(), psDataDir, "bulletinboard.xml");
            CrewConfig = Read(new CrewMemberCfgDataSet(), psDataDir, "crewconfig.xml");
            MainConfig = Read(new MainConfigurationDataSet(), psDataDir, "mainconfig.xml");
            Dictionary = Read(new DictionaryDataset(), psDataDir, "dictionary.xml");
            Validation = Read(new DataSet(), psDataDir, "validation.xml");
            Hotels = Read(new DataSet(), psDataDir, "hotels.xml");
        }

        private static T Read<T>(T pds, string psDataDir, string psFile) where T : DataSet
        {
            pds.ReadXml(Path.Combine(psDataDir, psFile));
            pds.AcceptChanges();
            return pds;
        }

        /// <summary>Reads XML sent by the site into an empty typed DataSet.</summary>
        public static T Parse<T>(string psXml) where T : DataSet, new()
        {
            T ds = new T();
            ds.ReadXml(new StringReader(psXml));
            return ds;
        }

        public static DateTime ParseDate(string psDate)
        {
            DateTime dt;
            if (!DateTime.TryParseExact(psDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                throw new ApplicationException("Invalid date '" + psDate + "', expected yyyy-MM-dd.");
            }
            return dt;
        }

        /// <summary>The bid period's row: period_code_s, start_d, end_d (yyyy-MM-dd).</summary>
        public static DataRow Period(string psCode)
        {
            foreach (DataRow row in Validation.Tables["t_bid_periods"].Rows)
            {
                if ((string)row["period_code_s"] == psCode)
                {
                    return row;
                }
            }
            throw new ApplicationException("Unknown bid period '" + psCode + "'.");
        }

        public static EmployeeInfosDataSet.t_tt_employeesRow Employee(int piEmpId)
        {
            EmployeeInfosDataSet.t_tt_employeesRow row = Employees.t_tt_employees.FindByemp_id(piEmpId);
            if (row == null)
            {
                throw new ApplicationException("Unknown employee " + piEmpId + ".");
            }
            return row;
        }

        /// <summary>The sign-in row of a user, found by a column of t_users.</summary>
        public static DataRow User(string psColumn, string psValue)
        {
            foreach (DataRow row in Validation.Tables["t_users"].Rows)
            {
                if (string.Equals((string)row[psColumn], psValue, StringComparison.OrdinalIgnoreCase))
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>Pairings of one employee (0 = open time) in a bid period, by start date.</summary>
        public static FlightAttendantLODDataSet.t_pairingsRow[] Pairings(int piEmpId, string psPeriod)
        {
            return (FlightAttendantLODDataSet.t_pairingsRow[])Schedule.t_pairings.Select(
                "prg_emp_id = " + piEmpId + " AND prg_period_s = '" + psPeriod.Replace("'", "''") + "'", "prg_date_d");
        }

        public static FlightAttendantLODDataSet.t_flightsRow[] Legs(int piPrgId)
        {
            return (FlightAttendantLODDataSet.t_flightsRow[])Schedule.t_flights.Select("fli_prg_id = " + piPrgId, "fli_leg_nr_i");
        }

        /// <summary>
        /// Nights away from base: a leg that arrives on an earlier day than the next leg departs
        /// gives a layover in its arrival city, from its arrival to the next departure.
        /// </summary>
        public static List<Layover> Layovers(int piEmpId)
        {
            List<Layover> layovers = new List<Layover>();
            foreach (FlightAttendantLODDataSet.t_pairingsRow prg in Schedule.t_pairings.Select("prg_emp_id = " + piEmpId, "prg_date_d"))
            {
                FlightAttendantLODDataSet.t_flightsRow[] legs = Legs(prg.prg_id);
                for (int i = 0; i + 1 < legs.Length; i++)
                {
                    if (legs[i].fli_arr_time_d.Date < legs[i + 1].fli_dept_time_d.Date)
                    {
                        layovers.Add(new Layover(prg, legs[i].fli_arr_city_s, legs[i].fli_arr_time_d, legs[i + 1].fli_dept_time_d));
                    }
                }
            }
            return layovers;
        }

        /// <summary>Fresh ids for rows the site created (their ids are negative or unknown).</summary>
        public static int NextId(DataTable ptable, string psColumn)
        {
            object oMax = ptable.Compute("MAX(" + psColumn + ")", "");
            return oMax == DBNull.Value ? 1 : (int)oMax + 1;
        }
    }

    public class Layover
    {
        public FlightAttendantLODDataSet.t_pairingsRow Pairing;
        public string City;
        public DateTime Start;
        public DateTime End;

        public Layover(FlightAttendantLODDataSet.t_pairingsRow pPairing, string psCity, DateTime pdStart, DateTime pdEnd)
        {
            Pairing = pPairing;
            City = psCity;
            Start = pdStart;
            End = pdEnd;
        }
    }
}
