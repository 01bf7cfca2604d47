/*
 * Gives each point function the text it takes in XML and a number. XmlSerializer reads and writes
 * the XmlEnum Name strings, not the member names. Text outside this list fails to deserialize.
 * Changing a Name changes the XML format, while renaming a member does not. Several members share
 * one number, so a value cast from an integer cannot tell them apart.
 */
using System.Xml.Serialization;

namespace Fenrevel.Panels.Common;

public enum PointFunction
{
    [XmlEnum(Name = "ABORT")] Abort = 25,

    [XmlEnum(Name = "AUX-ANSII")] AuxAnsii = 10,

    [XmlEnum(Name = "AUX-CONST")] AuxConst = 6,

    [XmlEnum(Name = "AUX-DHOLD LOW-AC")] AuxDHoldLowAC = 9,

    [XmlEnum(Name = "AUX-DOORHOLDER")] AuxDoorholder = 8,


    [XmlEnum(Name = "AUX-INPUT")] AuxInput = 24,

    [XmlEnum(Name = "AUX-RESET")] AuxReset = 7,

    [XmlEnum(Name = "CITY TIE")] CityTie = 11,

    [XmlEnum(Name = "CO INPUT")] COInput = 47,

    [XmlEnum(Name = "CO SENSOR")] COSensor = 48,

    [XmlEnum(Name = "CO W/RELAY")] CORelay = 17,

    [XmlEnum(Name = "CO W/SOUNDER")] COSounder = 12,

    [XmlEnum(Name = "DUCT")] Duct = 15,

    [XmlEnum(Name = "DUCT RELAY")] DuctRelay = 104,

    [XmlEnum(Name = "FIRE INPUT")] FireInput = 40,

    [XmlEnum(Name = "FIREDRILL")] Firedrill = 22,

    [XmlEnum(Name = "GENERAL OUTPUT")] GeneralOutput = 38,

    [XmlEnum(Name = "HEAT W/RELAY")] HeatRelay = 16,

    /// <summary>
    /// Shares 11 with CityTie, so the two are one value at run time and Enum.ToString may return
    /// either name.
    /// </summary>
    [XmlEnum(Name = "HEAT W/SOUNDER")] HeatSounder = 11,
    [XmlEnum(Name = "HEAT")] Heat = 46,
    /// <summary>
    /// Equal to CORelay (17), so a comparison against either one matches both.
    /// </summary>
    [XmlEnum(Name = "HEAT-COMBO")] HeatCombo = 17,

    [XmlEnum(Name = "HVAC RESTART")] HvacRestart = 49,

    [XmlEnum(Name = "HVAC SHUTDOWN")] HvacShutdown = 50,

    [XmlEnum(Name = "LAMP TEST")] LampTest = 44,

    [XmlEnum(Name = "MAN PULL")] ManualPull = 18,

    [XmlEnum(Name = "MEDICAL ALERT")] MedicalAlert = 52,

    /// <summary>
    /// Module and the sensor and duct relay functions use 100 to 104, while every other member
    /// falls between 0 and 58.
    /// </summary>
    [XmlEnum(Name = "MODULE")] Module = 100,

    [XmlEnum(Name = "NAC:GEN PURPOSE")] NacGeneralPurpose = 1,

    [XmlEnum(Name = "NAC:GENTEX SYNC")] NacGentextSync = 3,

    [XmlEnum(Name = "NAC:FENREVEL SYNC")] NacFenrevelSync = 2,

    /// <summary>
    /// Same number as COSounder (12), so an integer cast can come back as either.
    /// </summary>
    [XmlEnum(Name = "NAC:SOLENOID")] NacSolenoid = 12,

    [XmlEnum(Name = "NAC:SYSSEN SYNC")] NacSyssenSync = 4,

    [XmlEnum(Name = "NAC:WHEELK SYNC")] NacWheelkSync = 5,

    /// <summary>
    /// Shares 20 with Supervisory, and PhotoHeatRelay below shares 18 with ManualPull.
    /// </summary>
    [XmlEnum(Name = "PH-HEAT-CO RLY")] PhotoHeatCORelay = 20,

    [XmlEnum(Name = "PHO-HEAT W/RLY")] PhotoHeatRelay = 18,

    [XmlEnum(Name = "PHO-HEAT W/SNDR")] 
    PhotoHeatSounder = 13,
    
    [XmlEnum(Name = "PHOTO W/RELAY")] 
    PhotoRelay = 15,
    
    [XmlEnum(Name = "PHOTO W/SOUNDER")] 
    PhotoSounder = 10,
    /// <summary>
    /// Photo and PhotoHeatSounder are both 13, PhotoRelay shares 15 with Duct, and PhotoSounder
    /// shares 10 with AuxAnsii.
    /// </summary>
    [XmlEnum(Name = "PHOTO")] 
    Photo = 13,

    [XmlEnum(Name = "PHOTO-CO W/RLY")] 
    PhotoCORelay = 19,

    [XmlEnum(Name = "PHOTO-CO")] PhotoCO = 7,

    [XmlEnum(Name = "PHOTO-HEAT")] PhotoHeat = 14,

    [XmlEnum(Name = "PROCESS ALERT")] ProcessAlert = 54,

    [XmlEnum(Name = "PROG RELAY")] ProgRelay = 58,

    [XmlEnum(Name = "REL FOLLOW")] RelayFollow = 26,

    [XmlEnum(Name = "RELAY BASE")] RelayBase = 31,

    [XmlEnum(Name = "RELAY MOD")] RelayModule = 27,

    [XmlEnum(Name = "RESET FOLLOW")] ResetFollow = 51,

    [XmlEnum(Name = "RESET SWITCH")] ResetSwitch = 34,

    [XmlEnum(Name = "REV POL-NOTRBL")] RevPolNoTrouble = 33,

    [XmlEnum(Name = "REV POL-TRBL")] RevPolTrouble = 32,

    [XmlEnum(Name = "SECURITY ALERT")] SecurityAlert = 55,

    [XmlEnum(Name = "SENSOR ONLY")] SensorOnly = 101,

    [XmlEnum(Name = "SENSOR W/RELAY")] SensorRelay = 103,

    [XmlEnum(Name = "SENSOR W/SOUNDER")] SensorSounder = 102,

    [XmlEnum(Name = "SILENCE SWITCH")] SilenceSwitch = 35,

    [XmlEnum(Name = "SMOKE")] 
    Smoke = 45,
    
    [XmlEnum(Name = "SOUNDER BASE")] 
    SounderBase = 30,
    
    [XmlEnum(Name = "SUPERVISORY")] 
    Supervisory = 20,
    
    [XmlEnum(Name = "TAMPER")] 
    Tamper = 21,

    [XmlEnum(Name = "TORNADO ALERT")] TornadoAlert = 53,

    [XmlEnum(Name = "TRBL MON")] TroubleMonitor = 23,

    /// <summary>
    /// As 0, this is default(PointFunction), so an unset field serializes as UNUSED.
    /// </summary>
    [XmlEnum(Name = "UNUSED")] Unused = 0,

    /// <summary>
    /// The XML text is WATERFLOW whatever the member is spelled, and 19 is also PhotoCORelay.
    /// </summary>
    [XmlEnum(Name = "WATERFLOW")] Wateflow = 19,

    [XmlEnum(Name = "ZONE TROUBLE")] ZoneTrouble = 39
}
