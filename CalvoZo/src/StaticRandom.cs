/*
 * Shares one Random across all callers and runs every call on it under a single lock, because
 * Random is not thread-safe.
 */
using System;

namespace CalvoZo
{
    public  static class StaticRandom
    {
        private static Random m_Rnd = new Random();
        private static Object m_lock = new Object();

        public static int Next() 
        {
            int intRet;
            lock (m_lock) 
            {
                intRet = m_Rnd.Next();
            }
            return intRet;
        }

        public static double NextDouble() 
        {
            double dblRet;
            lock (m_lock) 
            {
                dblRet = m_Rnd.NextDouble();
            }
            return dblRet;
        }

        public static void NextBytes(byte[] buffer) 
        {
            lock (m_lock) 
            {
                // The buffer is filled while the lock is held, so other callers wait for the whole
                // fill.
                m_Rnd.NextBytes(buffer);
            }
        }
    }
}
