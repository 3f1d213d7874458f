using JalsaZo.Numbers;
using UnityEngine;

// Вспомогательный класс для математических операций
public class SimpleMath
{
    // Метод для получения случайного числа с плавающей точкой дробной части между двумя числами
    public static float GetRandomNumber(float minimum, float maximum)
    {
        // Unity's float Random.Range can return either bound, so maximum is inclusive.
        return Random.Range(minimum, maximum);
    }

    // Возвращает сокращённое значение числа
    public static string ConvertLongToString(long value)
    {
        return xShrink.Shrink(value);
    }
}
