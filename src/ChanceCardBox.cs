using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class ChanceCardBox : MonoBehaviour
	{
	}
}
