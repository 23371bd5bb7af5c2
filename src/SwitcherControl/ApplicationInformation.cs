/*
 * Lazily computes and caches the executing assembly, its version and its link time. Each property
 * works out its value on first access and keeps it in a static field. CompileDate reads the start
 * of the assembly file and takes the PE header's TimeDateStamp.
 */
using System;
using System.IO;
using System.Reflection;

namespace SwitcherControl
{
    public static class ApplicationInformation
    {
        private static Assembly executingAssembly;
        private static Version executingAssemblyVersion;
        private static DateTime? compileDate;

        public static Assembly ExecutingAssembly
        {
            get
            {
                return executingAssembly ?? (executingAssembly = Assembly.GetExecutingAssembly());
            }
        }

        public static Version ExecutingAssemblyVersion
        {
            get
            {
                return executingAssemblyVersion ?? (executingAssemblyVersion = ExecutingAssembly.GetName().Version);
            }
        }

        public static DateTime CompileDate
        {
            get
            {
                // The nullable field tells "not read yet" apart from a real date.
                if (!compileDate.HasValue)
                {
                    compileDate = RetrieveLinkerTimestamp(ExecutingAssembly.Location);
                }
                return compileDate.GetValueOrDefault();
            }
        }

        private static DateTime RetrieveLinkerTimestamp(string filePath)
        {
            byte[] bytes = new byte[2048];
            FileStream file = null;
            try
            {
                file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                file.Read(bytes, 0, 2048);
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
            // Offset 60 holds the offset of the PE signature, and +8 skips the 4-byte signature
            // plus the Machine and NumberOfSections fields to reach the timestamp, counted in
            // seconds from 1970 UTC. That header must lie within the 2048 bytes read.
            var dt = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(BitConverter.ToInt32(bytes, BitConverter.ToInt32(bytes, 60) + 8));
            // Only the whole hours of the local offset are added, so an offset of +05:30 adds 5
            // hours.
            return dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
        }
    }
}
