using TMPro;
using UnityEngine;
