using System;
using System.Text;

namespace zalvedor.net
{
	public class ControlChecker
	{
		/// <summary>
		/// Returns 1 when id equals the 8-character code derived from key and plaintext_string, and
		/// 0 otherwise.
		/// </summary>
		public static int Control(string id, string key, string plaintext_string)
		{
            AsymetricShift shifter = new AsymetricShift();
            // Компрессия ключа
            byte[] t = Compression.CompressToByteArray(Encoding.ASCII.GetBytes(key));
            // Only the first byte of the key's MD5 digest seeds the shifter. Under ASCII encoding,
            // non-ASCII key characters become '?'.
            byte [] r = new byte[1];
			Array.Copy(t,r,1);
            // Инициализация ключа для генератора хэширующей функции
            shifter.InitializeKey(r);

            // Исходная строка
            byte[] plaintext = Encoding.ASCII.GetBytes(plaintext_string);
			
            // Позиция для считываемого/записываемого байта в строку
			int iBufferPosition = 0;
			
			// Беззнаковый тип данных (целое число 64 разряда),
			// нужный для кодирования/декодирования строки посимвольно
			ulong uiSource = 0;
			ulong uiTarget = 0;
			
			int i;
			// Packs bytes 0 to 3 big-endian into uiSource and bytes 4 to 7 into uiTarget, with
			// zeros for any missing bytes. Bytes beyond the eighth never affect the result.
			for(i = 0; i < 4; i++)
			{
				uiSource = uiSource << 8;
				if(iBufferPosition < plaintext.Length)
					uiSource += (uint)plaintext[iBufferPosition++];
				else
					uiSource += 0;
			}
			for(i = 0; i < 4; i++)
			{
				uiTarget = uiTarget << 8;
				if(iBufferPosition < plaintext.Length)
					uiTarget += (uint)plaintext[iBufferPosition++];
				else
					uiTarget += 0;
			}
			
			// Двойное усечение
			uint left = (uint)(uiSource & 0xffffffff);
			uint right = (uint)(uiTarget & 0xffffffff);
			
			// Хэширование ключа - из открытого в защищенный код
            //  Получение подписи программы
			shifter.Encrypt(ref left, ref right);

			// Управление работой программы
            string hash_left;
            string hash_right;
            // Each half is written in uppercase hex, left-padded to 4 digits, and only its first 4
            // digits are kept. For values above 0xFFFF those are the high-order digits.
            string hash;

			// Пошаговый вызов хэширующей функции для ключа
            hash_left = left.ToString("X").PadLeft(4, '0').Substring(0, 4);
            hash_right = right.ToString("X").PadLeft(4, '0').Substring(0, 4);
            hash = hash_left + hash_right;

			 // An ordinal, case-sensitive comparison, so a lowercase id never matches.
			 return id == hash ? 1:0;
        }
	}
}
